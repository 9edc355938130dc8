using DG.Tweening;
using net.priririx.lines2k;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Synonia
{
	/// <summary>
	/// Owns the session flow: tutorial on first launch, start/restart/revive, game over with
	/// screenshot, and a fixed-size history of states used for going back.
	/// </summary>
	public class GameManager : MonoBehaviour, IGameManagerEvents
	{
		public delegate void StartGame();

		[SerializeField]
		private GameObject _gridShitGameObject;
		[SerializeField]
		private GameObject _scoreSystemGameObject;
		[SerializeField]
		private GameObject _tutorialGameObject;
		[SerializeField]
		private GameObject _tutorialUIGameObject;
		[SerializeField]
		private GameObject _gameUIGameObject;
		[SerializeField]
		private GameObject _randomPanelUIGameObject;
		[SerializeField]
		private GameObject _mobileManagerGameObject;
		[SerializeField]
		private GameObject _scorePanelGameObject;
		[SerializeField]
		private GameObject _starsSystemGameObject;
		[SerializeField]
		private GameObject _dialogsPanelGameObject;
		[SerializeField]
		private GameObject _gridAnimationGameObject;
		[SerializeField]
		private GameObject _gameplayGameObject;
		[SerializeField]
		private GameObject _helpSystemGameObject;
		[SerializeField]
		private GameState _gameState;

		/// <summary>
		/// History of the last 7 states, newest at index 0; unset slots hold the enum's default
		/// value.
		/// </summary>
		private GameState[] gsQueue;
		/// <summary>
		/// Starts at -1 so the first SetGameState call is never throttled.
		/// </summary>
		private float      lastChangeStateTime = -1.0f;

		/// <summary>
		/// Limits revive to once per game; cleared only by StartGameWork and Restart.
		/// </summary>
		private bool isAlreadyReviveInCurrentGame;
		public event StartGame StartGameEvent;

		public event System.Action<GameState> OnChangeGameState;

		public event System.Action OnLaunchGame;

		public event System.Action OnRestartGame;

		public event System.Action OnReviveGame;

		public static Texture2D CurrTextureScreenshot;

		private bool isGameOver;
		public  bool IsGameOver { get { return isGameOver; } }

		private void Awake()
		{
			Input.multiTouchEnabled = false;
			Application.targetFrameRate = 60;
		}

		void Start()
		{
			// Must be allocated before any SetGameState call, since the tutorial path below adds
			// to it.
			gsQueue = new GameState[7];
			OnStartGameEvent();
			// A StartCount of 0 means the tutorial has never finished; EndTutorial makes it 1.
			if (ResourceManager.Instance.StartCount == 0)
			{
				_gameplayGameObject.SetActive(true);
				StartTutorial(false);
			}
			else
			{
				FindObjectOfType<Data.StartupManager>().StartStartup();
			}

			// Only counts launches after the tutorial; the first count comes from EndTutorial, so
			// a player who leaves the tutorial early sees it again.
			if (ResourceManager.Instance.StartCount > 0)
			{
				ResourceManager.Instance.StartCount++;
			}
		}

		void Update()
		{
#if UNITY_EDITOR
			if(Input.GetKeyDown(KeyCode.A))
			{
				GameOver();
			}
#endif
		}

		public void StartGameWork(bool fast)
		{
			_gameplayGameObject.SetActive(true);
			_helpSystemGameObject.SetActive(true);
			_gridShitGameObject.SetActive(true);
			isGameOver = false;
			// The grid is loaded 2 seconds after activation, so a caller reading it sooner sees it
			// before the load.
			DOVirtual.DelayedCall(2, () => { _gridShitGameObject.GetComponent<Grid.Grid>().Load(); });
			isAlreadyReviveInCurrentGame = false;

			if(OnLaunchGame != null)
				OnLaunchGame();

			GameAnalytics.Instance.TrackNewPlayStart("normal");
		}


		public void OnRestartGameChosen()
		{
			// Power-up uses are summed into one figure for the analytics report.
			int freePowerUpUseCount = ResourceManager.Instance.X2PowerUp.CountUse +
			                          ResourceManager.Instance.HammerPowerUp.CountUse +
			                          ResourceManager.Instance.ShufflePowerUp.CountUse;
			GameAnalytics.Instance.TrackNewPlayFinished("normal", _gridShitGameObject.GetComponent<Grid.GridMatch>().CurrMaxElement, freePowerUpUseCount, ResourceManager.Instance.Undo.TotalCountUsed);
			Restart();
		}

		public void Restart()
		{
			isGameOver = false;
			_helpSystemGameObject.SetActive(true);
			_gridShitGameObject.GetComponent<Grid.IGridEvents>().GenerateStartField();
			SetGameState(GameState.Play);
			ResourceManager.Instance.CurrentScore = 0;
			isAlreadyReviveInCurrentGame = false;

			if(OnRestartGame != null)
				OnRestartGame();

			GameAnalytics.Instance.TrackNewPlayStart("normal");
			
			ResourceManager.Instance.Undo.ResetCount();
		}

		public void Revive()
		{
			isAlreadyReviveInCurrentGame = true;
			isGameOver = false;
			SetGameState(GameState.Play);
			_gridShitGameObject.GetComponent<Grid.IGridEvents>().GenerateFieldAfterRevive();

			if(OnReviveGame != null)
				OnReviveGame();
		}

		public void ContinueGameAfterNoMoreMoves()
		{
			isGameOver = false;
			SetGameState(GameState.Play);
		}

		public void Refresh()
		{
			// Turning the object off and on again reruns its OnDisable/OnEnable.
			_helpSystemGameObject.SetActive(false);
			_helpSystemGameObject.SetActive(true);
			_gridShitGameObject.GetComponent<Grid.IGridEvents>().RefreshField();
		}

		public void GameOver()
		{
			// The guard keeps repeated calls from starting a second screenshot coroutine.
			if(!isGameOver)
			{
				isGameOver = true;

				_helpSystemGameObject.SetActive(false);

				StartCoroutine(GameOverWaitForEndOfFrame());
			}
		}

		System.Collections.IEnumerator GameOverWaitForEndOfFrame()
		{
			// The 0.4 s wait lets the last move show up before capture; ReadPixels needs the end
			// of frame, after rendering, to read the finished frame buffer.
			yield return new WaitForSeconds(0.4f);
			yield return new WaitForEndOfFrame();

			int width = Screen.width;
			int height = Screen.height;
			if (CurrTextureScreenshot != null)
				Destroy(CurrTextureScreenshot);
			CurrTextureScreenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
			CurrTextureScreenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			CurrTextureScreenshot.Apply();

			_gridShitGameObject.GetComponent<Grid.Grid>().GameOverAnimation();
			
			// Runs 2.5 s after the game-over animation starts. Revive is offered only once per
			// game and only when a rewarded video is ready; otherwise the game goes to
			// NoMoreMoves.
			DOVirtual.DelayedCall(2.5f, () =>
			{
				if(!isAlreadyReviveInCurrentGame && PublishingService.Instance.IsRewardedVideoReady())
				{
					SetGameState(GameState.Revive);
					isAlreadyReviveInCurrentGame = true;
					GameAnalytics.Instance.TrackRVImpression("REVIVE");
				}
				else
				{
					SetNoMoreMoves();
				}
			});

			
		}

		public void GameOverAfterNoMoreMoves()
		{
			int freePowerUpUseCount = ResourceManager.Instance.X2PowerUp.CountUse +
			                          ResourceManager.Instance.HammerPowerUp.CountUse +
			                          ResourceManager.Instance.ShufflePowerUp.CountUse;
			GameAnalytics.Instance.TrackNewPlayFinished("normal", _gridShitGameObject.GetComponent<Grid.GridMatch>().CurrMaxElement, freePowerUpUseCount, ResourceManager.Instance.Undo.TotalCountUsed);

			isGameOver = true;
			GameServicesIntegration.Instance.ReportScore(ResourceManager.Instance.BestScore);
			// The GameOver state is set only in the transition callback, so until it runs the
			// state stays as before while isGameOver is already true.
			PublishingService.Instance.ShowSceneTransition(() =>
			{
				SetGameState(GameState.GameOver);
				GameAnalytics.Instance.TrackInterstitial();
			});
		}

		public void SetNoMoreMoves()
		{
			SetGameState(GameState.NoMoreMoves);
		}

		public void SetGameState(GameState gameState)
		{
			// Changes within 0.2 s of the last accepted change are dropped with no notice: no
			// history entry and no event.
			if(lastChangeStateTime + 0.2f < Time.time)
			{
				// Loading is never recorded, so going back skips it.
				if(gameState != GameState.Loading)
				{
					AddToQueueGameProccess(gameState);
				}
				_gameState = gameState;
				lastChangeStateTime = Time.time;

				if(OnChangeGameState != null)
					OnChangeGameState(_gameState);
			}

			// This runs even when the change above was throttled.
			if(gameState == GameState.Pause)
			{
				AndroidJavaClass cls =
				  new AndroidJavaClass("com.puzzles.game2244.Twodots");

				cls.CallStatic("onGamePause");
				
			}
		}

		public GameState GetGameState()
		{
			return _gameState;
		}

		private void AddToQueueGameProccess(GameState gameState)
		{
			// The same state twice in a row is stored once; otherwise every entry shifts one place
			// and the oldest is dropped.
			if(gsQueue[0] != gameState)
			{
				for(int i = gsQueue.Length - 1; i >= 1; i--)
				{
					gsQueue[i] = gsQueue[i - 1];
				}
				gsQueue[0] = gameState;
			}
		}

		public void ChangePrevGameState()
		{
			if(GetGameState() == GameState.Tutorial)
				return;
			GameState prevGameState = GetPrevGameState();
			// Drops the two newest entries: [Pause, Play, Menu, ...] becomes [Menu, ...], and
			// SetGameState then pushes Play back to the front. The last two slots keep their old
			// values.
			for(int i = 0; i < gsQueue.Length - 2; i++)
			{
				gsQueue[i] = gsQueue[i + 2];
			}
			SetGameState(prevGameState);
		}

		public void BackStateLoader()
		{
			// Sets the newest recorded state again. The history does not change, since a repeat is
			// not stored twice.
			SetGameState(gsQueue[0]);
		}

		public GameState GetPrevGameState()
		{
			return gsQueue[1];
		}

		public void StartTutorial(bool haveCloseButton)
		{
			_helpSystemGameObject.SetActive(false);
			SetGameState(GameState.Tutorial);

			_gameUIGameObject.SetActive(false);
			_gridShitGameObject.SetActive(false);
			_tutorialGameObject.SetActive(true);
			_tutorialUIGameObject.SetActive(true);
			_tutorialGameObject.GetComponent<TutorialManager>().StartTutorial(haveCloseButton);
		}

		public void EndTutorial()
		{
			// The count is incremented before the check below, so 1 means this is the first
			// tutorial ever finished: a fresh field is generated. Any later run only refreshes the
			// current field.
			ResourceManager.Instance.StartCount++;
			PlayerPrefs.Save();
			Debug.Log("End Tutorial");

			_helpSystemGameObject.SetActive(true);
			SetGameState(GameState.Play);

			_gameUIGameObject.SetActive(true);
			_gridShitGameObject.SetActive(true);
			if(ResourceManager.Instance.StartCount == 1)
				Restart();
			else
				_gridShitGameObject.GetComponent<Grid.Grid>().RefreshField();
			_tutorialGameObject.SetActive(false);
			_tutorialUIGameObject.SetActive(false);
			if(ResourceManager.Instance.StartCount == 1)
			{
				FindObjectOfType<Data.StartupManager>().ShowUi();
			}
			else
			{
				FindObjectOfType<Data.StartupManager>().GenerateUiStartPositions();
				FindObjectOfType<Data.StartupManager>().ShowUi();
			}
		}

		public void StartRandomSkinPanel()
		{
			FindObjectOfType<GUI.DialogsPanel>().CloseAllDialogs();
			// The 0.3 s delay lets the dialogs close before the panel opens; the state change may
			// still be throttled if another change came in the last 0.2 s. The dialogs close the
			// panel too, so activating it runs its OnEnable, and with it Show, once per opening.
			DOVirtual.DelayedCall(0.3f,()=>
			{
				SetGameState(GameState.RandomSkin);
				_randomPanelUIGameObject.SetActive(true);
			});
		}

		protected virtual void OnStartGameEvent()
		{
			StartGame handler = StartGameEvent;
			if (handler != null) handler();
		}
	}
}
