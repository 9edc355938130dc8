/*
 * Resolves a finished chain: one tile is kept, the others are removed through the IGridEvents
 * component on the same object, the grid settles the affected columns, and the kept tile is
 * upgraded. The power-up methods reuse the same column settling for a single tile. A new highest
 * number triggers a particle burst, a sound and OnMatchNewMaxElem.
 */
using System.Collections.Generic;
using Assets.Scripts.Synonia.Data;
using UnityEngine;

namespace Assets.Scripts.Synonia.Grid
{
    public class GridMatch : MonoBehaviour
    {
        public delegate void OnMatchCompleteDelegate();
        public event OnMatchCompleteDelegate OnMatchComplete;

        public delegate void OnMatchItemEvent(List<GameObject> takenGameObjectsList, int nextNumber);
        public event OnMatchItemEvent matchItem;

        [SerializeField] private float _matchCheckDeltaTime = 1f;
        [SerializeField] private float _itemsToMatch = 0f;
        [SerializeField] private GameObject[] boomParticles;
        [SerializeField] private SoundManager soundManager;
        private float _matchCheckCurrentTime = 0f;
        /// <summary>
        /// Highest number produced so far; it only rises inside CheckMatch, and only when
        /// soundManager is assigned.
        /// </summary>
        public int CurrMaxElement;

        /// <summary>
        /// Distinct column indices (grid x) gathered during the last removal, shared by the three
        /// public methods. PowerUpConvertToNext does not clear it, so it reuses whatever the
        /// previous call left.
        /// </summary>
        private List<int> _needToChelColumns = new List<int>();
        public event System.Action<int> OnMatchNewMaxElem;

        /// <summary>
        /// keptItemIndex selects which tile in the list survives and becomes nextNumber. Chains
        /// shorter than two are ignored.
        /// </summary>
        public void CheckMatch(List<GameObject> takenGameObjectsList, int nextNumber, int keptItemIndex)
        {
            if (takenGameObjectsList.Count == 0)
            {
                return;
            }

            if (takenGameObjectsList.Count < 2)
            {
                return;
            }

            _needToChelColumns.Clear();
            // keptItemIndex must lie within the list, otherwise the indexer throws.
            GameObject keptGameObject = takenGameObjectsList[keptItemIndex];
			// Listeners receive the full list before any tile is removed, so every original tile
			// is still there.
			OnMatchItem(takenGameObjectsList, nextNumber);
            // Removes every tile except the kept one and records each column once; the kept tile's
            // own column is added only if another removed tile shares it.
            for (int i = takenGameObjectsList.Count - 1; i >= 0; i--)
            {
                if (keptGameObject != takenGameObjectsList[i])
                {
                    if(!_needToChelColumns.Contains(takenGameObjectsList[i].GetComponent<GridItem>().GridPositionIntVector2.x))
                        _needToChelColumns.Add(takenGameObjectsList[i].GetComponent<GridItem>().GridPositionIntVector2.x);
                    GetComponent<IGridEvents>().RemoveItem(takenGameObjectsList[i],
                        keptGameObject);
                }
            }
            // Columns are settled and completion is reported before the kept tile is converted, so
            // ConvertItem runs after both grid calls.
            GetComponent<IGridEvents>().CheckAllItemsInColumnsHaveGround(_needToChelColumns);
            GetComponent<IGridEvents>().ItemMatchComplete(_needToChelColumns);
            keptGameObject.GetComponent<GridItem>().ConvertToNext(nextNumber);
            // Example: with CurrMaxElement 64 and nextNumber 128, a burst shows at the kept tile,
            // the maximum becomes 128, the sound plays and the event fires. A second 128 does
            // nothing.
            if (soundManager != null && CurrMaxElement < nextNumber)
            {
                ShowBoomParticle(keptGameObject.transform.position, keptGameObject.GetComponent<GridItem>().GetColor());
                CurrMaxElement = nextNumber;
                soundManager.PlaySound("MatchNewNumber");
                if (OnMatchNewMaxElem != null)
                    OnMatchNewMaxElem.Invoke(CurrMaxElement);
            }
        }
        public void PowerUpRemoveItem(GridItem item)
        {
            _needToChelColumns.Clear();
            _needToChelColumns.Add(item.GridPositionIntVector2.x);
            // Removes one tile with the single-argument overload and settles only that tile's
            // column.
            GetComponent<IGridEvents>().RemoveItem(item.gameObject);
            GetComponent<IGridEvents>().CheckAllItemsInColumnsHaveGround(_needToChelColumns);
            GetComponent<IGridEvents>().ItemMatchComplete(_needToChelColumns);
        }

        public void PowerUpConvertToNext(GridItem item)
        {
            GetComponent<IGridEvents>().CheckAllItemsInColumnsHaveGround(_needToChelColumns);
            GetComponent<IGridEvents>().ItemMatchComplete(_needToChelColumns);
        }

        public void ShowBoomParticle(Vector2 position, Color32 color)
        {
            ParticleSystem targetParticle = null;
            // Uses the first inactive burst object; when all of them are active, no burst is
            // shown.
            for (int i = 0; i < boomParticles.Length; i++)
            {
                if (!boomParticles[i].activeSelf)
                {
                    boomParticles[i].SetActive(true);
                    boomParticles[i].transform.position = position;
                    
                    targetParticle = boomParticles[i].GetComponent<ParticleSystem>();

                    targetParticle.startColor = color;
                    targetParticle.Play();
                    break;
                }
            }
        }

        protected virtual void OnMatchItem(List<GameObject> takenGameObjectsList, int nextNumber)
        {
            // Copying the event into a local keeps the null check and the call on the same
            // delegate.
            OnMatchItemEvent handler = matchItem;
            if (handler != null)
            {
                handler.Invoke(takenGameObjectsList, nextNumber);
            }
        }
    }
}
