/*
 * Keeps the game board as a column-by-row array of tile objects, computes each cell's world
 * position, and spawns and recycles tiles through the TrashMan pool. After a match, tiles fall
 * into gaps and new tiles fill the emptied tops of columns. The removal, fall, spawn, convert and
 * create events let other components run the animations while Grid updates only the array. Settled
 * boards are stored as key/value snapshots in a history of up to five, newest first, and the first
 * three are copied into ResourceManager for saving and undo. The class also detects game over,
 * counts equal neighbours to time power-up hints, and reports achievements for certain tile
 * numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Assets.Base;
using Assets.Scripts.Synonia.Data;
using DG.Tweening;
using net.priririx.lines2k;
using UnityEngine;

namespace Assets.Scripts.Synonia.Grid {
	//Класс игрового поля
	public class Grid : MonoBehaviour, IGridEvents {
		/// <summary>
		/// Achievement ids passed to GameServicesIntegration.ReportAchievement. Both CreateItem and
		/// ConvertItem report them whenever a tile's number equals the matching value, so the same
		/// achievement can be reported many times.
		/// </summary>
		private const string Achievement128Id = "ACHIEVEMENT_128_ID";
		private const string Achievement256Id = "ACHIEVEMENT_256_ID";
		private const string Achievement512Id = "ACHIEVEMENT_512_ID";
		private const string Achievement1024Id = "ACHIEVEMENT_1024_ID";
		private const string Achievement2048Id = "ACHIEVEMENT_2048_ID";
		private const string Achievement16384Id = "ACHIEVEMENT_16384_ID";

		[SerializeField]
		private GameObject _gridAnimationsGameObject;

		/// <summary>
		/// Board size as columns (x) by rows (y). Each use casts it to int, so fractional parts are
		/// dropped.
		/// </summary>
		[SerializeField]
		private Vector2 _sizeVector2;

		/// <summary>
		/// Extra spacing per cell index on top of unit spacing. With 0.2, column 3 sits at x = 3 +
		/// 0.6 = 3.6 before any offsets.
		/// </summary>
		[SerializeField]
		private Vector2 _itemsPaddingVector2;

		[SerializeField]
		private Vector2 _gridPaddingVector2;

		[SerializeField]
		private float _deltaTimeColumnItemAdd = 0.3f;

		[SerializeField]
		private GameObject _gridItemsGroupGameObject;

		[SerializeField]
		private GameObject _gridItemGameObject;

		[SerializeField]
		private bool moveToCenterOnStart;

		[SerializeField]
		private GridMatch gridMatch;

		[SerializeField]
		private GameObject _gameManagerGameObject;

		[SerializeField]
		private GameObject _gameSkinsGameObject;

		/// <summary>
		/// Has one more row than the board. The extra top row (index equal to the row count) is the
		/// spawn point that new tiles animate down from.
		/// </summary>
		private Vector2[,] _gridItemsPositionsVector2;
		/// <summary>
		/// Indexed [column, row], and tiles fall toward row 0. A null entry is an empty cell. Each
		/// tile's GridPositionIntVector2 must match its slot, because RemoveItem and the fall logic
		/// locate tiles through it.
		/// </summary>
		private GameObject[,] _gridItemsGameObjects;

		[SerializeField]
		private bool _generateStartField;

		/// <summary>
		/// When set, CheckGameOver always reports game over and GetCountPaths always returns 0.
		/// </summary>
		[SerializeField]
		private bool _gameOverDebug;

		/// <summary>
		/// Returns the live array reference, so callers see and change the same board.
		/// </summary>
		GameObject[,] IGridEvents.GetGridItemGameObjects() {
			return GridItemsGameObjects;
		}

		public GameObject[,] GridItemsGameObjects { get { return _gridItemsGameObjects; } }

		/// <summary>
		/// Board snapshots, newest at index 0. AddGridState caps the list at five, and undo reads
		/// index 1.
		/// </summary>
		private List<Dictionary<string, int>> gridStates = new List<Dictionary<string, int>>();

		public int CountGridStates { get { return gridStates.Count; } }

		//Действия при запуске скрипта
		private void Awake() {
			// Allocated here, before any other script can call into the board.
			// GenerateGridItemsPositions also runs once here, so positions use the transform's
			// position at Awake.
			_gridItemsGameObjects = new GameObject[(int)_sizeVector2.x, (int)_sizeVector2.y];

			GenerateGridItemsPositions();
		}

		#region ItemActionsEvents
		/// <summary>
		/// Subscribers animate these changes. Grid has already updated its array, or does so right
		/// after raising the event.
		/// </summary>
		public delegate void OnRemoveItemEvent(GameObject gridItemGameObject, GameObject removeToGameObject);

		public event OnRemoveItemEvent RemoveItemEvent;
		public delegate void OnFadeItemEvent(GameObject gridItemGameObject, int endY, bool resetItem);

		public event OnFadeItemEvent FadeItemEvent;
		public delegate void OnFadeItemFromSpawnEvent(Vector2 spawnPositionVector2, GameObject fadeToGameObject, int deltaY, int beforeY);

		public event OnFadeItemFromSpawnEvent FadeItemFromSpawnEvent;
		public delegate void OnConvertItemEvent(GameObject convertedItemGameObject);

		public event OnConvertItemEvent ConvertItemEvent;

		public event OnCreateItemEvent CreateItemEvent;

		public delegate void OnCreateItemEvent(GameObject gridItemGameObject, bool generatedOnStart);

		#endregion

		/// <summary>
		/// Raised after a new snapshot is stored and saved, and from Load.
		/// </summary>
		public event Action OnChangeGridState;

		//сразу отслеживаем изменения состояния статуса powerUp x2
		private void OnEnable() {
			ResourceManager.Instance.X2PowerUp.OnChangeIsUse += X2PowerUp_OnChangeIsUse;
		}

		//перестаем отслеживать изменения состояния статуса powerUp x2
		private void OnDisable() {
			// The IsNull guard skips unsubscribing when the resource manager instance no longer
			// exists.
			if ( !ResourceManager.IsNull )
				ResourceManager.Instance.X2PowerUp.OnChangeIsUse -= X2PowerUp_OnChangeIsUse;
		}

		/// <summary>
		/// Time of the last hint check or the last completed match. Update shows a hint only after
		/// 12 seconds pass from it.
		/// </summary>
		private float hintTime;
		public event Action<int> OnNeedAnimPowerUpHint;

		//проверка того, когда пора показывать анимацию подсказок
		void Update() {
			// Equal neighbour pairs are counted twice each, so "<= 6" means at most three pairs.
			// If stars cover the X2 cost, the hint index is a random 0, 1 or 2, since the int
			// overload of Random.Range excludes the maximum. Otherwise, if undo charges remain,
			// index 4 is sent. The timer restarts whether or not a hint fired.
			if ( Time.time > (hintTime + 12f) ) {
				if ( !_gameManagerGameObject.GetComponent<GameManager>().IsGameOver && GetCountPaths() <= 6 ) {
					if ( ResourceManager.Instance.Stars - ResourceManager.Instance.X2PowerUp.Cost >= 0 ) {
						if ( OnNeedAnimPowerUpHint != null ) OnNeedAnimPowerUpHint(UnityEngine.Random.Range(0, 3));
					} else if ( ResourceManager.Instance.Undo.Count > 0 ) {
						if ( OnNeedAnimPowerUpHint != null ) OnNeedAnimPowerUpHint(4);
					}
				}

				hintTime = Time.time;
			}
		}

		//Генерация всех позиций элементов грида
		private void GenerateGridItemsPositions() {
			_gridItemsPositionsVector2 = new Vector2[(int)_sizeVector2.x, (int)_sizeVector2.y + 1];
			for ( int i = 0; i < _sizeVector2.x; i++ ) {
				for ( int j = 0; j < (_sizeVector2.y + 1); j++ ) {
					// Position is index × (1 + padding). For example, row 4 with padding 0.25
					// gives y = 5.
					_gridItemsPositionsVector2[i, j] = new Vector2(i + (_itemsPaddingVector2.x * i), j + (_itemsPaddingVector2.y * j));
					if ( moveToCenterOnStart ) {
						// Centering subtracts half of padding × size on each axis. For 5 columns
						// with padding 0.2, that is 0.5 off every x.
						_gridItemsPositionsVector2[i, j] -= new Vector2(_itemsPaddingVector2.x * _sizeVector2.x / 2,
							_itemsPaddingVector2.y * _sizeVector2.y / 2);
					}

					_gridItemsPositionsVector2[i, j] += new Vector2(transform.position.x, transform.position.y);
					_gridItemsPositionsVector2[i, j] += _gridPaddingVector2;
				}
			}
		}

		//Получить позиции элементов грида
		public Vector2[,] GetGridItemsPositionsVector2() {
			// Returns the array itself, including the spawn row above the board.
			return _gridItemsPositionsVector2;
		}

		//Расставить объекты на экране (начальное создание)
		private void PlaceGridItems() {
			_gridItemsGameObjects = new GameObject[(int)_sizeVector2.x, (int)_sizeVector2.y];
			for ( int i = 0; i < _sizeVector2.x; i++ ) {
				for ( int j = 0; j < _sizeVector2.y; j++ ) {
					_gridItemsGameObjects[i, j] = Instantiate(_gridItemGameObject, _gridItemsPositionsVector2[i, j],
						Quaternion.identity);
					_gridItemsGameObjects[i, j].GetComponent<GridItem>().GridEvents = this;
					_gridItemsGameObjects[i, j].GetComponent<GridItem>().GridInputEvents = GetComponent<GridInput>();
					_gridItemsGameObjects[i, j].GetComponent<GridItem>().GridSpawnerEvents = GetComponent<GridSpawner>();
					_gridItemsGameObjects[i, j].GetComponent<GridItem>().GameSkinsEvents = _gameSkinsGameObject.GetComponent<GameSkins>();
					if ( _gameManagerGameObject ) {
						_gridItemsGameObjects[i, j].GetComponent<GridItem>().GameManagerEvents = _gameManagerGameObject.GetComponent<IGameManagerEvents>();
					}

					_gridItemsGameObjects[i, j].GetComponent<GridItem>().GridPositionIntVector2 = new IntVector2(i, j);
					_gridItemsGameObjects[i, j].transform.SetParent(_gridItemsGroupGameObject.transform);
					_gridItemsGameObjects[i, j].GetComponent<GridItem>().GenerateRandomRoundColor();
					_gridItemsGameObjects[i, j].GetComponent<GridItem>().Number = 0;
					_gridItemsGameObjects[i, j].SetActive(false);
				}
			}
		}

		//Добавление одного элемента на грид
		private void CreateItem(int x, int y, int number, bool star, int deltaY, int beforeItems, bool generatedOnStart) {
			GridItemsGameObjects[x, y] = TrashMan.spawn(_gridItemGameObject);
			GridItemsGameObjects[x, y].transform.SetParent(_gridItemsGroupGameObject.transform);

			var gridItem = GridItemsGameObjects[x, y].GetComponent<GridItem>();
			gridItem.GridEvents = this;
			gridItem.GridInputEvents = GetComponent<GridInput>();
			gridItem.GridSpawnerEvents = GetComponent<GridSpawner>();

			gridItem.GridPositionIntVector2 = new IntVector2(x, y);
			gridItem.ResetItem();
			gridItem.Number = number;
			gridItem.Star = star;

			OnCreateItem(GridItemsGameObjects[x, y], generatedOnStart);
			// The animation starts at this column's spawn cell, the extra top row. This method
			// never sets the tile's transform position itself.
			OnFadeItemFromSpawn(_gridItemsPositionsVector2[x, (int)_sizeVector2.y], GridItemsGameObjects[x, y], deltaY, beforeItems);

			if ( number == 128 ) {
				GameServicesIntegration.Instance.ReportAchievement(Achievement128Id);
			}
			if ( number == 512 ) {
				GameServicesIntegration.Instance.ReportAchievement(Achievement512Id);
			}
			if ( number == 256 ) {
				GameServicesIntegration.Instance.ReportAchievement(Achievement256Id);
			}
			if ( number == 1024 ) {
				GameServicesIntegration.Instance.ReportAchievement(Achievement1024Id);
			}
			if ( number == 2048 ) {
				GameServicesIntegration.Instance.ReportAchievement(Achievement2048Id);
			}
			if ( number == 16384 ) {
				GameServicesIntegration.Instance.ReportAchievement(Achievement16384Id);
			}

			// CurrMaxElement tracks the largest number created since the last ClearField, which
			// resets it to 0. The X2 power-up uses it to decide which tiles are eligible.
			if ( gridMatch != null && gridMatch.CurrMaxElement < number )
				gridMatch.CurrMaxElement = number;
		}

        //Генерация стартового поля
        public void GenerateStartField()
        {
            // Clears the board and history now, then fills the board after 0.3 seconds through a
            // DOTween delayed call.
            ClearField();

            gridStates = new List<Dictionary<string, int>>();
            DOVirtual.DelayedCall(0.3f, GenerateStartFieldCallback);
        }

        /// <summary>
        /// Needs at least two snapshots, because index 1 is read. Example: history [S3, S2, S1]
        /// rebuilds S2, leaving [S1] after both removals. GridStateSave then pushes the rebuilt
        /// board, giving [S2', S1]. Cells missing from S2 are filled with freshly generated
        /// numbers.
        /// </summary>
        public void RevertToPrevState()
        {
            ClearField();

            var currentGridState = GetCurrentGridState();
            var prevGridState = GetPrevGridState();

            CreateFieldFromDictionary(prevGridState);
            gridStates.Remove(currentGridState);
            gridStates.Remove(prevGridState);
            GridStateSave();

            Debug.Log("RevertToPrevState");
        }

		/// <summary>
		/// Fills only empty cells. For 6 rows, row 0 gets deltaY 6 and row 5 gets deltaY 1, with
		/// beforeItems equal to the row index. One snapshot is saved once the whole board is
		/// filled.
		/// </summary>
		public void GenerateStartFieldCallback() {
			for ( var i = 0; i < GridItemsGameObjects.GetLength(0); i++ ) {
				for ( var j = 0; j < GridItemsGameObjects.GetLength(1); j++ ) {
					if ( GridItemsGameObjects[i, j] == null )
						CreateItem(i, j, GetComponent<GridSpawner>().GenerateNextNumber(), false,
							GridItemsGameObjects.GetLength(1) - j, j, false);
				}
			}
			GridStateSave();
		}

		/// <summary>
		/// Every cell must hold a tile, since each one's GridItem is shuffled. History restarts,
		/// and the snapshot is taken after 1.2 seconds so the shuffle has time to assign new
		/// numbers.
		/// </summary>
		public void GenerateFieldAfterRevive() {
			gridStates = new List<Dictionary<string, int>>();
			for ( var i = 0; i < GridItemsGameObjects.GetLength(0); i++ ) {
				for ( var j = 0; j < GridItemsGameObjects.GetLength(1); j++ ) {
					GridItemsGameObjects[i, j].GetComponent<GridItem>().Shuffle(GetComponent<GridSpawner>(), null);
				}
			}

			DOVirtual.DelayedCall(1.2f, GridStateSave);
		}

        public void ShuffleElements()
        {
            // Same steps as GenerateFieldAfterRevive: history reset, every tile shuffled, snapshot
            // after 1.2 seconds.
            gridStates = new List<Dictionary<string, int>>();
            for (var i = 0; i < GridItemsGameObjects.GetLength(0); i++)
            {
                for (var j = 0; j < GridItemsGameObjects.GetLength(1); j++)
                {
                    GridItemsGameObjects[i, j].GetComponent<GridItem>().Shuffle(GetComponent<GridSpawner>(), null);
                }
            }

            DOVirtual.DelayedCall(1.2f, GridStateSave);
        }

		//проверка того доступна ли ячейка для применению x2 powerUp
		private void X2PowerUp_OnChangeIsUse(bool isUse) {
			// When the power-up turns on, tiles at or above the current maximum are marked
			// unavailable and the rest are left as they were. With a maximum of 256, a 256 tile is
			// excluded and a 128 tile is not. When it turns off, every tile is made available
			// again.
			if ( isUse ) {
				for ( var i = 0; i < GridItemsGameObjects.GetLength(0); i++ ) {
					for ( var j = 0; j < GridItemsGameObjects.GetLength(1); j++ ) {
						var gridItem = GridItemsGameObjects[i, j].GetComponent<GridItem>();

						if ( gridItem.Number >= gridMatch.CurrMaxElement ) {
							gridItem.SetAvailableToX2PowerUp(false);
						}
					}
				}
			}
			else {
				for ( var i = 0; i < GridItemsGameObjects.GetLength(0); i++ ) {
					for ( var j = 0; j < GridItemsGameObjects.GetLength(1); j++ ) {
						var gridItem = GridItemsGameObjects[i, j].GetComponent<GridItem>();

						gridItem.SetAvailableToX2PowerUp(true);
					}
				}
			}
		}

        /// <summary>
        /// Reads numbersList column by column: the entry index is column × rows + row. With 6 rows,
        /// cell (1, 2) uses entry 8, so the list needs at least columns × rows entries. This
        /// overload neither clears the board nor saves a snapshot.
        /// </summary>
        public void GenerateStartField(List<int> numbersList) {
			var listPosition = 0;
			for ( var i = 0; i < _sizeVector2.x; i++ ) {
				for ( var j = 0; j < _sizeVector2.y; j++ ) {
					CreateItem(i, j, numbersList[listPosition], false, GridItemsGameObjects.GetLength(1) - j + 2, j, true);
					listPosition++;
				}
			}
		}

		//Обновить поле игры (отрисовать его заново)
		public void RefreshField() {
			// Requires at least one snapshot. Clearing resets CurrMaxElement, and CreateItem
			// rebuilds it as tiles are recreated.
			ClearField();
			CreateFieldFromDictionary(GetCurrentGridState());
		}

		public void ClearField() {
			for ( var i = 0; i < GridItemsGameObjects.GetLength(0); i++ ) {
				for ( var j = 0; j < GridItemsGameObjects.GetLength(1); j++ ) {
					TrashMan.despawn(GridItemsGameObjects[i, j]);
					GridItemsGameObjects[i, j] = null;
				}
			}

			// The maximum restarts at 0 so the tiles created next set it from scratch.
			if ( gridMatch != null )
				gridMatch.CurrMaxElement = 0;
		}

		//Удалить объект из метода Remove
		public void RemoveItem(GameObject takenGameObject, GameObject removeToGameObject) {
			// The event fires first so subscribers can animate the tile. The pool reclaims it only
			// after 0.3 seconds, but its slot is cleared at once so the fall logic treats the cell
			// as empty.
			OnRemoveItem(takenGameObject, removeToGameObject);

			TrashMan.despawnAfterDelay(takenGameObject, 0.3f);
			GridItemsGameObjects[takenGameObject.GetComponent<GridItem>().GridPositionIntVector2.x, takenGameObject
				.GetComponent<GridItem>().GridPositionIntVector2.y] = null;
		}

		//Удалить объект без действия
		public void RemoveItem(GameObject removeGameObject) {
			OnRemoveItem(removeGameObject, null);
			TrashMan.despawnAfterDelay(removeGameObject, 0.3f);
			GridItemsGameObjects[removeGameObject.GetComponent<GridItem>().GridPositionIntVector2.x, removeGameObject
				.GetComponent<GridItem>().GridPositionIntVector2.y] = null;
		}

		//Обрабатывает все колонки для поиска элементов, которым нужно опуститься вниз
		public void CheckAllItemsInColumnsHaveGround(List<int> needToCheckColumns) {
			// Column work waits for GridAnimations.PauseAfterItemConvert so tiles drop after the
			// convert animation.
			StartCoroutine(CheckAllItemsInColumnsHaveGroundAfterDelay(needToCheckColumns,
				_gridAnimationsGameObject.GetComponent<GridAnimations>().PauseAfterItemConvert));
            
		}

        //запускаем корутину с задержкой
		public IEnumerator CheckAllItemsInColumnsHaveGroundAfterDelay(List<int> needToCheckColumns, float delay)
		{
			yield return new WaitForSeconds(delay);
			// Each column is collapsed first so all gaps move to the top, then refilled. A column
			// listed twice does nothing the second time, because after the refill it has no gaps
			// and no empty cells. The refill is skipped when a GridTutorial component is present.
			foreach (var needToCheckColumn in needToCheckColumns)
			{
                //проверяем колонки, в которых нужно провести операцию падения камней
                CheckAllItemsInColumnHaveGround(needToCheckColumn);
                //если не обучение то добавляем новые камни в колонки
                if (!GetComponent<GridTutorial>())
                    CheckNeedToGenerateItemsSpaces(needToCheckColumn);
            }
			
		}

		//После совпадения элементов проверяем поле на GameOver и сбрасываем таймер подсказок
		public void ItemMatchComplete(List<int> needToCheckColumns) {
			// The game-over check runs after 1.1 seconds (the delay plus 0.1), and that coroutine
			// also saves a snapshot.
			StartCoroutine(CheckGameOverAfterDelay(1f));
			hintTime = Time.time;
		}

		//Обработка сгорания элемента
		public void ConvertItem(GameObject gridItemGameObject) {
			// The tutorial is told the converted tile's position before subscribers react.
			if ( GetComponent<GridTutorial>() )
				GetComponent<GridTutorial>().CheckTutorialIsComplite(gridItemGameObject.GetComponent<GridItem>().GridPositionIntVector2);

			OnConvertItem(gridItemGameObject);
			gridItemGameObject.GetComponent<GridItem>().Star = false;

			var number = gridItemGameObject.GetComponent<GridItem>().Number;
			if ( number == 128 ) {
				GameServicesIntegration.Instance.ReportAchievement(Achievement128Id);
			}
			if ( number == 512 ) {
				GameServicesIntegration.Instance.ReportAchievement(Achievement512Id);
			}
			if ( number == 256 ) {
				GameServicesIntegration.Instance.ReportAchievement(Achievement256Id);
			}
			if ( number == 1024 ) {
				GameServicesIntegration.Instance.ReportAchievement(Achievement1024Id);
			}
			if ( number == 2048 ) {
				GameServicesIntegration.Instance.ReportAchievement(Achievement2048Id);
			}
			if ( number == 16384 ) {
				GameServicesIntegration.Instance.ReportAchievement(Achievement16384Id);
			}

			// The stored best number only ever rises.
			if ( number > ResourceManager.Instance.BestCellNum )
				ResourceManager.Instance.BestCellNum = number;
		}

		//Обрабатывает все элементы в колонке, которые могут упасть вниз из-за сгораний
		private void CheckAllItemsInColumnHaveGround(int x) {
			// Scanning from row 0 upward means lower tiles have already settled before higher ones
			// measure their drop. Column [A, -, -, B, -, C]: B drops 2 to row 1, then C finds rows
			// 4, 3 and 2 empty and drops 3 to row 2, giving [A, B, C, -, -, -].
			for ( var i = 0; i < _sizeVector2.y; i++ ) {
				if ( (GridItemsGameObjects[x, i] == null) )
					continue;

				var maxDeltaY = GetGridItemGroundDelta(GridItemsGameObjects[x, i]);

				//Надо ли омать обрабатывать
				if ( maxDeltaY == 0 )
					continue;

				var endY = i - maxDeltaY;

				// The event carries the target row while the tile still occupies its old slot. The
				// array and the tile's stored position are updated right after.
				OnFadeItem(GridItemsGameObjects[x, i], endY, false);

				GridItemsGameObjects[x, endY] = GridItemsGameObjects[x, i];
				GridItemsGameObjects[x, endY].GetComponent<GridItem>().GridPositionIntVector2 = new IntVector2(x, endY);
				GridItemsGameObjects[x, i] = null;
				DebugDrawAllColumn(x);
			}
		}

		//Дебаг, собирает текущее состояние колонки в строку
		private void DebugDrawAllColumn(int x) {
			var columnToString = string.Empty;
			for ( var i = 0; i <= GridItemsGameObjects.GetLength(1) - 1; i++ ) {
				if ( _gridItemsGameObjects[x, i] != null ) {
					columnToString += _gridItemsGameObjects[x, i].GetComponent<GridItem>().Number.ToString();
				}
				else {
					columnToString += "0";
				}
			}
		}

		//Получить расстояние для спускания конкретного объекта вниз
		private int GetGridItemGroundDelta(GameObject gridItemGameObject) {
			var gridItem = gridItemGameObject.GetComponent<GridItem>();
			int x = gridItem.GridPositionIntVector2.x;

			if ( gridItem.GridPositionIntVector2.y == 0 )
				return 0;

			int deltaY = 0;

			for ( int i = gridItem.GridPositionIntVector2.y - 1; i >= 0; i-- ) {
				if ( (_gridItemsGameObjects[x, i] != null) )
					return deltaY;
				deltaY++;
			}

			return deltaY;
		}

		//Генератор новых клеток
		private void CheckNeedToGenerateItemsSpaces(int x) {
			// Assumes the column was just collapsed, so its empty cells are the top ones. Counting
			// them gives how many new tiles the column needs.
			var emptyPosiiton = 0;


			for ( int i = 0; i < _sizeVector2.y; i++ ) {
				if ( GridItemsGameObjects[x, i] == null )
					emptyPosiiton++;
			}

			var beforeItems = 0;

			if ( emptyPosiiton > 0 ) {
				// Fills from the lowest empty row upward. With 6 rows and 2 gaps, row 4 gets
				// deltaY 3 and order 0, then row 5 gets deltaY 2 and order 1.
				for ( int i = emptyPosiiton; i > 0; i-- ) {
					var yPos = (int)_sizeVector2.y - i;
					CreateItem(x, yPos, GetComponent<GridSpawner>().GenerateNextNumber(), false,
						GridItemsGameObjects.GetLength(1) - yPos + 1, beforeItems, false);

					beforeItems++;
				}
			}
		}

		//Вызов проверки поля на GameOver
		public void CheckGameOverAfterClick() {
			if ( CheckGameOver() ) {
				_gameManagerGameObject.GetComponent<GameManager>().GameOver();
			}
		}

		//Запуск корутины GameOver с задержкой
		private IEnumerator CheckGameOverAfterDelay(float delay) {
			// The snapshot is saved whether or not the game ended.
			yield return new WaitForSeconds(delay + 0.1f);
			if ( CheckGameOver() ) {
				_gameManagerGameObject.GetComponent<GameManager>().GameOver();
			}
            GridStateSave();
        }

		//Проверка поля на gameOver
		public bool CheckGameOver() {
			var isGameOver = false;
			var allPoints = 0;
			var allPointsMismatch = 0;
			if ( _gameOverDebug ) {
				return true;
			}
			for ( int i = 0; i < _gridItemsGameObjects.GetLength(0); i++ ) {
				for ( int j = 0; j < _gridItemsGameObjects.GetLength(1); j++ ) {
					if ( _gridItemsGameObjects[i, j] == null )
						return false;

					if ( _gridItemsGameObjects[i, j].GetComponent<GridItem>().Number == 0 )
						return false;

					if ( i > 0 ) {
						allPoints++;
						if ( (_gridItemsGameObjects[i - 1, j] == null) )
							return false;
						if ( _gridItemsGameObjects[i - 1, j].GetComponent<GridItem>().Number !=
							 _gridItemsGameObjects[i, j].GetComponent<GridItem>().Number ) {
							allPointsMismatch++;
						}
					}

					if ( j > 0 ) {
						allPoints++;
						if ( (_gridItemsGameObjects[i, j - 1] == null) )
							return false;
						if ( _gridItemsGameObjects[i, j - 1].GetComponent<GridItem>().Number !=
							 _gridItemsGameObjects[i, j].GetComponent<GridItem>().Number ) {
							allPointsMismatch++;
						}
					}

					if ( i < _gridItemsGameObjects.GetLength(0) - 1 ) {
						allPoints++;
						if ( (_gridItemsGameObjects[i + 1, j] == null) )
							return false;
						if ( _gridItemsGameObjects[i + 1, j].GetComponent<GridItem>().Number !=
							 _gridItemsGameObjects[i, j].GetComponent<GridItem>().Number ) {
							allPointsMismatch++;
						}
					}

					if ( j < _gridItemsGameObjects.GetLength(1) - 1 ) {
						allPoints++;
						if ( (_gridItemsGameObjects[i, j + 1] == null) )
							return false;
						if ( _gridItemsGameObjects[i, j + 1].GetComponent<GridItem>().Number !=
							 _gridItemsGameObjects[i, j].GetComponent<GridItem>().Number ) {
							allPointsMismatch++;
						}
					}

					// isGameOver is recomputed from running totals, so after the last cell it
					// reflects the entire board.
					isGameOver = (allPointsMismatch == allPoints);
				}
			}

			return isGameOver;
		}
        //подсчёт количества путей для показа подсказок powerUp
		private int GetCountPaths() {
			var countPaths = 0;

			if ( _gameOverDebug ) {
				return countPaths;
			}

			for ( int i = 0; i < _gridItemsGameObjects.GetLength(0); i++ ) {
				for ( int j = 0; j < _gridItemsGameObjects.GetLength(1); j++ ) {
					if ( _gridItemsGameObjects[i, j] == null )
						return countPaths;

					if ( _gridItemsGameObjects[i, j].GetComponent<GridItem>().Number == 0 )
						return countPaths;

					if ( (i > 0) && (_gridItemsGameObjects[i - 1, j] != null) &&
						 (_gridItemsGameObjects[i - 1, j].GetComponent<GridItem>().Number ==
						  _gridItemsGameObjects[i, j].GetComponent<GridItem>().Number) ) {
						countPaths++;
					}

					if ( (j > 0) && (_gridItemsGameObjects[i, j - 1] != null) &&
						 (_gridItemsGameObjects[i, j - 1].GetComponent<GridItem>().Number ==
						  _gridItemsGameObjects[i, j].GetComponent<GridItem>().Number) ) {
						countPaths++;
					}

					if ( (i < _gridItemsGameObjects.GetLength(0) - 1) && (_gridItemsGameObjects[i + 1, j] != null) &&
						 (_gridItemsGameObjects[i + 1, j].GetComponent<GridItem>().Number ==
						  _gridItemsGameObjects[i, j].GetComponent<GridItem>().Number) ) {
						countPaths++;
					}

					if ( (j < _gridItemsGameObjects.GetLength(1) - 1) && (_gridItemsGameObjects[i, j + 1] != null) &&
						 (_gridItemsGameObjects[i, j + 1].GetComponent<GridItem>().Number ==
						  _gridItemsGameObjects[i, j].GetComponent<GridItem>().Number) ) {
						countPaths++;
					}
				}
			}

			return countPaths;
		}

		//Запуск анимации GameOver
		public void GameOverAnimation() {
			// Skipped when no animations object is assigned.
			if ( _gridAnimationsGameObject ) {
				_gridAnimationsGameObject.GetComponent<GridAnimations>().GameOverAnimation(GridItemsGameObjects);
			}
		}

		//Сохранить состояние стейта
		void GridStateSave() {
			// No history is kept during the tutorial. Otherwise the board's string form is
			// compared with the newest snapshot, and a new entry is stored, saved and announced
			// only when they differ. An empty history always takes the first snapshot.
			if ( GetComponent<GridTutorial>() )
				return;
			var curentState = GridItemsToDictionary(GridItemsGameObjects);
			if ( gridStates.Count > 0 ) {
				if ( !GridStateToString(curentState).Equals(GridStateToString(GetCurrentGridState())) ) {
					AddGridState(curentState);
					Save();
					if ( OnChangeGridState != null )
						OnChangeGridState();
				}
			}
			else {
				AddGridState(curentState);
				Save();
				if ( OnChangeGridState != null )
					OnChangeGridState();
			}
		}

		/// <summary>
		/// Produces text such as "Desk0_0|2;DeskStar0_0|0;" in the dictionary's enumeration order.
		/// </summary>
		private string GridStateToString(Dictionary<string, int> gridState) {
			var state = new StringBuilder();
			foreach ( var point in gridState ) {
				state.Append(point.Key + "|" + point.Value + ";");
			}

			return state.ToString();
		}

		private void AddGridState(Dictionary<string, int> state) {
			// The newest snapshot goes first. A sixth entry is trimmed away, so at most five
			// remain.
			gridStates.Insert(0, state);
			if ( gridStates.Count > 5 )
				gridStates.RemoveRange(5, gridStates.Count - 5);
		}

		private Dictionary<string, int> GetCurrentGridState() {
            // List indexing throws when the history is empty.
            return gridStates[0];
        }

		private Dictionary<string, int> GetPrevGridState() {
            return gridStates[1];
        }

		private Dictionary<string, int> GetPrevPrevGridState() {
			if ( gridStates.Count > 2 )
				return gridStates[2];
			return null;
		}

		/// <summary>
		/// Only cells holding a nonzero number are stored, each as two keys. A starred 8 at (2, 3)
		/// gives Desk2_3 = 8 and DeskStar2_3 = 1.
		/// </summary>
		private Dictionary<string, int> GridItemsToDictionary(GameObject[,] items) {
			var gridState = new Dictionary<string, int>();
			for ( int i = 0; i < items.GetLength(0); i++ ) {
				for ( int j = 0; j < items.GetLength(1); j++ ) {
					if ( (items[i, j] != null) && (items[i, j].GetComponent<GridItem>().Number != 0) ) {
						gridState.Add("Desk" + i + "_" + j, items[i, j].GetComponent<GridItem>().Number);
						gridState.Add("DeskStar" + i + "_" + j, items[i, j].GetComponent<GridItem>().Star ? 1 : 0);
					}
				}
			}

			return gridState;
		}

		private void Save() {
			// Only the three newest snapshots are persisted. A slot with no matching snapshot
			// keeps its previously stored value. The game-over flag is stored alongside them.
			ResourceManager.Instance.GridValues_0 = gridStates[0];
			if ( gridStates.Count > 1 )
				ResourceManager.Instance.GridValues_1 = gridStates[1];
			if ( gridStates.Count > 2 )
				ResourceManager.Instance.GridValues_2 = gridStates[2];

			ResourceManager.Instance.IsGridGameOverState = CheckGameOver();
		}
		//Загрузка состояний
		public void Load() {
			// The board is built from the first slot before the history is rebuilt. The list is
			// recreated just before, so each non-empty slot is appended in order.
			CreateFieldFromDictionary(ResourceManager.Instance.GridValues_0);
			gridStates = new List<Dictionary<string, int>>();
			if ( ResourceManager.Instance.GridValues_0.Count > 0 ) {
				if ( gridStates.Count > 0 )
					gridStates[0] = ResourceManager.Instance.GridValues_0;
				else
					gridStates.Add(ResourceManager.Instance.GridValues_0);
			}

			if ( ResourceManager.Instance.GridValues_1.Count > 0 ) {
				if ( gridStates.Count > 1 )
					gridStates[1] = ResourceManager.Instance.GridValues_1;
				else
					gridStates.Add(ResourceManager.Instance.GridValues_1);
			}

			if ( ResourceManager.Instance.GridValues_2.Count > 0 ) {
				if ( gridStates.Count > 2 )
					gridStates[2] = ResourceManager.Instance.GridValues_2;
				else
					gridStates.Add(ResourceManager.Instance.GridValues_2);

				if ( OnChangeGridState != null )
					OnChangeGridState();
			}
		}

		/// <summary>
		/// Fills only empty cells. A missing or 0 number is replaced by a generated one, and a star
		/// is set only when its key equals 1. Occupied cells are logged and kept as they are.
		/// </summary>
		private void CreateFieldFromDictionary(Dictionary<string, int> gridValues) {
			for ( var i = 0; i < GridItemsGameObjects.GetLength(0); i++ ) {
				for ( var j = 0; j < GridItemsGameObjects.GetLength(1); j++ ) {
					if ( GridItemsGameObjects[i, j] == null ) {
						var numberKey = "Desk" + i + "_" + j;

						var starKey = "DeskStar" + i + "_" + j;
						var number = GetComponent<GridSpawner>().GenerateNextNumber();
						var star = false;
						if ( gridValues.ContainsKey(numberKey) ) {
							number = gridValues[numberKey];
						}

						if ( gridValues.ContainsKey(starKey) ) {
							star = (gridValues[starKey] == 1);
						}

						if ( number == 0 )
							number = GetComponent<GridSpawner>().GenerateNextNumber();
						CreateItem(i, j, number, star, GridItemsGameObjects.GetLength(1) - j + 2, j, true);
					}
					else {
						Debug.Log("Is Null");
					}
				}
			}
		}

        //метод powerUp DotsDoubles
        public void DoublesDots()
        {
            // Every tile number of the current board is doubled, its star flag kept, and the board
            // is rebuilt from the result.
            var field = GridItemsToDictionary(GridItemsGameObjects);
            // The keys are copied because changing values while enumerating the dictionary's own
            // key collection would invalidate the enumerator. Desk1_2 = 64 becomes 128, and the
            // DeskStar keys keep their 0 or 1. The rebuild passes through CreateItem, so the
            // maximum and achievements are updated for the doubled numbers.
            var keys = new List<string>(field.Keys);
            foreach (var key in keys)
            {
                if (!key.StartsWith("DeskStar"))
                    field[key] = field[key] * 2;
            }

            ClearField();
            CreateFieldFromDictionary(field);
        }

		//Сообщить подписчикам, что элемент был уничтожен
		protected virtual void OnRemoveItem(GameObject griditemgameobject, GameObject removetogameobject) {
			// The handler is copied to a local so it cannot become null between the check and the
			// call.
			var handler = RemoveItemEvent;
			if ( handler != null )
				handler(griditemgameobject, removetogameobject);
		}

		//Сообщить подписчикам, что элемент нужно проссунуть вниз
		protected virtual void OnFadeItem(GameObject griditemgameobject, int endY, bool resetItem) {
			var handler = FadeItemEvent;
			if ( handler != null )
				handler(griditemgameobject, endY, resetItem);
		}

		//Сообщить подписчикам, что элемент был сгорел
		protected virtual void OnConvertItem(GameObject converteditemgameobject) {
			var handler = ConvertItemEvent;
			if ( handler != null )
				handler(converteditemgameobject);
		}


		//Сообщить подписчикам, что элемент был сгенерирован
		protected virtual void OnFadeItemFromSpawn(Vector2 spawnpositionvector2, GameObject fadetogameobject, int deltaY,
			int beforeY) {
			// Logs when nothing is subscribed to animate newly spawned tiles.
			var handler = FadeItemFromSpawnEvent;
			if ( handler != null )
				handler(spawnpositionvector2, fadetogameobject, deltaY, beforeY);
			else
				Debug.Log("Handler is null");
		}

		//события создания items в gridItem
		protected virtual void OnCreateItem(GameObject griditemgameobject, bool generatedOnStart) {
			// The generatedOnStart flag lets subscribers tell initial or rebuilt boards from
			// refills during play.
			var handler = CreateItemEvent;
			if ( handler != null )
				handler(griditemgameobject, generatedOnStart);
		}
	}
}
