/*
 * Holds spare tiles as children of the pool object. Awake creates _poolSize copies of the prefab,
 * ToPool parks an object back under the pool, and GetFromPool hands out the first child.
 */
using UnityEngine;

namespace Assets.Scripts.Synonia.Grid
{
    public class GridPool : MonoBehaviour
    {
        [SerializeField]
        private int _poolSize;

        [SerializeField]
        private GameObject _gridItemGameObject;

        private readonly Vector3 _poolPositionVector3 = new Vector3(50f, 50f);
    
        void Awake()
        {
            for (int i = 0; i < _poolSize; i++)
            {
                GameObject tempGridItemGameObject = Instantiate(_gridItemGameObject, _poolPositionVector3, Quaternion.identity);
                tempGridItemGameObject.transform.SetParent(transform);
            }
        }

        
        public void ToPool(GameObject pooledGameObject)
        {
            pooledGameObject.transform.SetParent(transform);
            pooledGameObject.transform.localPosition = _poolPositionVector3;
        }
        
        /// <summary>
        /// The child is not detached, so repeated calls return the same object until the caller
        /// reparents it; an empty pool makes GetChild throw.
        /// </summary>
        public GameObject GetFromPool()
        {
            return transform.GetChild(0).gameObject;
        }
    }
}
