using UnityEngine;
using UniRx;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;
using Prime31.TouchKit;
using Rewired;

/// <summary>
/// Game is the controller that handles the internal logic for the application.
/// 
/// It provides a few different Unity entry points. It is a singleton instance
/// that is intended to be placed onto a single GameObject in our application.
/// 
/// Game will be active when the application loads, but should be deactivated 
/// when the application intends to show the menu instead.
/// 
/// </summary>
public class Game : MonoBehaviour {
    [SerializeField] GameObject m_GuiSystemPrefab;
    [SerializeField] GameObject rewiredPrefab;
    [SerializeField] GuiSystem m_GuiSystem;

    [SerializeField] Camera m_WorldCamera;
    [SerializeField] CameraController m_CameraController;
    [SerializeField] TouchLayerManager m_TouchLayerManager;
    [SerializeField] Player m_Player;
    [SerializeField] Spirit m_Spirit;

    [SerializeField] GameData m_GameData;
    [SerializeField] StaticGameData m_StaticGameData;

    private float _uiScale = 1f;
    public enum State {
		WorldMap,
		Dungeon,
        CustomizeCharacter,
        CoreLoopDemo,
		Max
	}
    State m_State;
    public State state {
        get { return m_State; }
        private set {
            m_State = value;
        }
    }

    public static GameStream gameStream {
        get {
            if (m_GameStream == null) {
                m_GameStream = new GameStream();
            }
            return m_GameStream;
        }
    }
    static GameStream m_GameStream;

    public GuiSystem guiSystem {
        get { return m_GuiSystem; }
    }

    public Camera worldCamera {
        get { return m_WorldCamera; }
    }

    public Player player
    {
        get { return m_Player; }
    }
    public GameData gameData
    {
        get { return m_GameData; }
    }
    public StaticGameData staticGameData
    {
        get { return m_StaticGameData; }
    }
    public EnemyManager enemyManager { get; private set; }
    public QuestManager questManager { get; private set; }
    public TownManager  townManager { get; private set; }
    public NPCManager   npcManager { get; private set; }
    public SkillManager skillManager { get; private set; }
    public ChestManager chestManager { get; private set; }
    public SceneStackManager sceneManager { get; private set; }
    public PlayerEquip playerEquip { get; private set; }
    public EquipmentManager equipmentManager { get; private set; }
    public TouchLayerManager touchManager { get; private set; }
    public AudioManager audioManager { get; private set; }
    public EffectManager effectManager { get; private set; }
    public InputHandler input { get; private set; }
    public SaveManager saveManager { get; private set; }
    public SystemSettings settings { get; private set; }
    public WorldMapManager_v2 worldmapManager { get; private set; }
    public AIBehaviourManager aiManager { get; private set; }
    public bool IsPaused { get; private set; }
    public float uiScale {
        get {
            return _uiScale;
        }
    }

    private static Game s_Instance;
    public static Game instance
    {
        get { return s_Instance; }
    }

    void Awake() {
        if (s_Instance) {
            Destroy(gameObject);
            return;
        }
        s_Instance = this;
        QualitySettings.vSyncCount = 1;

        // Set the DOTween max capacity
        DOTween.Init(false, true, LogBehaviour.Verbose).SetCapacity(400, 30);

        enemyManager = GetComponent<EnemyManager>();
        aiManager = GetComponent<AIBehaviourManager>();
        questManager = GetComponent<QuestManager>();
        townManager = GetComponent<TownManager>();
        npcManager = GetComponent<NPCManager>();
        skillManager = GetComponent<SkillManager>();
        chestManager = GetComponent<ChestManager>();
        sceneManager = GetComponent<SceneStackManager>();
        playerEquip = GetComponent<PlayerEquip>();
        equipmentManager = GetComponent<EquipmentManager>();
        touchManager = GetComponentInChildren<TouchLayerManager>();
        audioManager = GetComponentInChildren<AudioManager>();
        effectManager = GetComponent<EffectManager>();

        // Instantiate the Rewired input system
        Instantiate(rewiredPrefab, transform);
        input = gameObject.AddComponent<InputHandler>();
        saveManager = gameObject.AddComponent<SaveManager>();
        settings = new SystemSettings();
        worldmapManager = GetComponent<WorldMapManager_v2>();

        // Load some data
        equipmentManager.LoadData();
        skillManager.LoadSkillData();
        chestManager.LoadData();
        questManager.LoadData();

        SpriteLoader.LoadSpriteSheet("Sprites/foreground");
        SpriteLoader.LoadSpriteSheet("Sprites/foreground2");
        SpriteLoader.LoadSpriteSheet("Sprites/ui");
        SpriteLoader.LoadSpriteSheet("Sprites/player");
        SpriteLoader.LoadSpriteSheet("Sprites/ui_undithered");
        
        DontDestroyOnLoad(gameObject);

        Initialize();
        equipmentManager.Initialize();
        skillManager.Initialize();
        chestManager.Initialize();
        questManager.Initialize();
        saveManager.Initialize();

        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        instance.gameData.system.CanOpenMinimap = true;
        instance.gameData.system.CanOpenInventory = true;

        UpdateFPS();

        Deactivate();
    }

    void InitializeCameraSystem() {
        m_CameraController.Initialize();
    }

    void InitializeGuiSystem() {
        m_GuiSystem = Object.Instantiate(m_GuiSystemPrefab).GetComponent<GuiSystem>();
        m_GuiSystem.transform.SetParent(transform, false);
        m_GuiSystem.Initialize(this);
    }

    void InitializeTouchSystem() {
        TouchKit.instance.enabled = false;

        GameStream gameStream = Game.gameStream;
        gameStream.EventsOfType<SystemEvent>()
        .Where(e => e.type == SystemEvent.EventType.MODAL_WINDOW_OPENED)
        .Subscribe(e => {
            IsPaused = true;
            instance.gameData.system.IsPaused.Value = true;
        });

        gameStream.EventsOfType<SystemEvent>()
        .Where(e => e.type == SystemEvent.EventType.MODAL_WINDOW_CLOSED)
        .Subscribe(e => {
            IsPaused = false;
            instance.gameData.system.IsPaused.Value = false;
        });

        gameStream.EventsOfType<PlayerAction>()
        .Where(a => a.type == PlayerAction.ActionType.OPEN_INVENTORY || a.type == PlayerAction.ActionType.OPEN_MINIMAP)
        .Subscribe(a =>{
            IsPaused = true;
            instance.gameData.system.IsAnimationPaused.Value = true;
        });

        gameStream.EventsOfType<PlayerEvent>()
        .Where(a => a.type == PlayerEvent.EventType.OPENED_SKILL_UI || a.type == PlayerEvent.EventType.OPENED_INVENTORY || a.type == PlayerEvent.EventType.OPENED_SYSTEM_MENU || a.type == PlayerEvent.EventType.OPENED_MINIMAP)
        .Subscribe(a => {
            IsPaused = true;
            instance.gameData.system.IsAnimationPaused.Value = true;

            if (a.type == PlayerEvent.EventType.OPENED_SYSTEM_MENU) {
                Time.timeScale = 0f;
            }
            if (a.type == PlayerEvent.EventType.OPENED_SYSTEM_MENU || a.type == PlayerEvent.EventType.OPENED_INVENTORY || a.type == PlayerEvent.EventType.OPENED_MINIMAP) {
                Application.targetFrameRate = 30;
            }
        });

        gameStream.EventsOfType<PlayerAction>()
        .Where(a => a.type == PlayerAction.ActionType.CLOSE_MINIMAP)
        .Subscribe(a =>{
            Application.targetFrameRate = TargetFPS;
        });

        // Subscribe to player events that let's us resume the game
        gameStream.EventsOfType<PlayerEvent>()
        .Where(a => a.type == PlayerEvent.EventType.CLOSED_SKILL_UI || a.type == PlayerEvent.EventType.CLOSED_INVENTORY || a.type == PlayerEvent.EventType.CLOSED_SYSTEM_MENU || a.type == PlayerEvent.EventType.CLOSED_MINIMAP)
        .Subscribe(a => {
            IsPaused = false;
            instance.gameData.system.IsAnimationPaused.Value = false;

            if (a.type == PlayerEvent.EventType.CLOSED_SYSTEM_MENU) {
                Time.timeScale = 1f;
            }
            Application.targetFrameRate = TargetFPS;
        });
    }
    public void Initialize() {
        // Adjust the camera rotation based on the screen DPI
        float inches = Mathf.Sqrt((Screen.width * Screen.width) + (Screen.height * Screen.height)) / Screen.dpi;
        inches = Mathf.Round(inches * 10.0f) / 10.0f;
        bool isSmallDevice = (!Mathf.Approximately(inches, 7.9f) && !(inches > 7.9f)) || instance.staticGameData.values.cameraForceSmallDevice;
        instance.gameData.system.IsSmallDevice = isSmallDevice;  

        GameValues.CameraConfig camConfig = null;
        if (isSmallDevice) {
            camConfig = instance.staticGameData.values.smallMobileCamera;
        }
        else {
            camConfig = instance.staticGameData.values.pcCamera;
        }

        if (camConfig != null) {
            m_WorldCamera.transform.localRotation = Quaternion.Euler(camConfig.rotation);
            m_WorldCamera.fieldOfView = camConfig.fieldOfView;
            ProCamera2D.Instance.OverallOffset = camConfig.offset;
            _uiScale = camConfig.uiScale;
            instance.gameData.system.currentCameraConfig = camConfig;
        }

        Application.targetFrameRate = TargetFPS;

        worldCamera.opaqueSortMode = UnityEngine.Rendering.OpaqueSortMode.FrontToBack;
        worldCamera.transparencySortMode = TransparencySortMode.Orthographic;

        m_Player.Initialize();
        InitializeCameraSystem();
        InitializeGuiSystem();
        InitializeTouchSystem();

        // Set us up to catch errors
        InitializeErrorHandler();
    }

    private float mouseHideTime = 2f;
    void Update() {
        if (instance.input.HasController.Value) {
            // Do controller logic here
            if (m_CursorEnabled) {
                bool mouse_moved = Input.mousePosition != lastMousePosition;
                if (mouse_moved) {
                    mouseMovedTime = Time.time;
                    Cursor.visible = true;
                } else if (!mouse_moved && Time.time > mouseMovedTime + mouseHideTime) {
                    Cursor.visible = false;
                }
            } else {
                Cursor.visible = false;
            }
        } else {
            if (m_CursorEnabled) {
                Cursor.visible = true;
            } else {
                Cursor.visible = false;
            }
        }
        lastMousePosition = Input.mousePosition;
    }

    public void Deactivate() {
        worldCamera.enabled = false;
        guiSystem.gameObject.SetActive(false);
        player.Hide();
        m_Spirit.gameObject.SetActive(false);
    }

    public void Activate() {
        worldCamera.enabled = true;
        guiSystem.gameObject.SetActive(true);
        player.Show();
        m_Spirit.gameObject.SetActive(true);
    }

    public static int TargetFPS = 60;

    FeatureControls m_FeatureControls = FeatureControls.Triggers;
    public FeatureControls featureControls {
        get {
            return m_FeatureControls;
        }
    }

    public bool HasFeatureControlFlag(FeatureControls feature) {
        return (m_FeatureControls & feature) != 0;
    }

    public void DisableFeatureControl(FeatureControls feature) {
        m_FeatureControls = m_FeatureControls & ~feature;
        ShowMetaMarkers(false);
    }

    public void ResetFeatureControl(FeatureControls feature) {
        m_FeatureControls = m_FeatureControls | feature;
        ShowMetaMarkers(true);
    }

    public void ShowMetaMarkers(bool show) {
        instance.gameData.system.ShowMetaMarkers.Value = show;
    }

    int m_CursorModCount = 0;
    bool m_CursorEnabled = false;
    Vector3 lastMousePosition;
    float mouseMovedTime;
    public void EnableCursor() {
        if (m_CursorModCount == 0) {
            m_CursorEnabled = true;
            Cursor.lockState = CursorLockMode.None;
        }
        m_CursorModCount++;
    }

    public void DisableCursor() {
        if (m_CursorModCount > 0) {
            m_CursorModCount--;
            if (m_CursorModCount == 0) {
                m_CursorEnabled = false;
                Cursor.lockState = CursorLockMode.Locked;
            }
        }
    }

    public void CenterCursor() {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.lockState = CursorLockMode.None;
    }

    public bool IsUnlocked(Unlockables value) {
        return (instance.gameData.player.meta.unlocks.Value & value) != 0;
    }

    public void Unlock(Unlockables unlock) {
        var unlocks = instance.gameData.player.meta.unlocks;
        unlocks.Value |= unlock;
    }

    public void UndoUnlock(Unlockables unlock) {
        var unlocks = instance.gameData.player.meta.unlocks;
        if (IsUnlocked(unlock)) {
            unlocks.Value &= ~unlock;
        }
    }

    public void UpdateFPS() {
        TargetFPS = settings.IsPowerSaving ? 30 : 60;
        Application.targetFrameRate = TargetFPS;
    }

    public void Reset() {
        DOTween.KillAll();
        instance.gameData.system.GameStarted = false;
        questManager.ResetQuest();
        gameStream.Publish(new SystemEvent { type = SystemEvent.EventType.RESET });
    }

    public void LateReset() {
        player.Reset();
        questManager.Reset();
        worldmapManager.Reset();
        enemyManager.Reset();
        aiManager.Reset();
        effectManager.Reset();
        CombatTextSystem.current.Reset();
        audioManager.LateReset();
        instance.gameData.system.ShowObjectiveTrackers.Value = true;
    }

    void InitializeErrorHandler() {
        Application.logMessageReceived += ErrorHandler;
    }

    void ErrorHandler(string logString, string stackTrace, LogType type) {
        if (type == LogType.Exception || type == LogType.Error) {
            #if !UNITY_EDITOR
            string path = System.IO.Path.Combine(Application.persistentDataPath, "error.log");
            System.IO.FileStream stream = System.IO.File.Open(path, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite);
            System.IO.StreamWriter writer = new System.IO.StreamWriter(stream);
            writer.WriteLine(string.Format("Cat Quest v{0} {1:r}", Application.version, System.DateTime.UtcNow));
            writer.WriteLine(logString);
            writer.WriteLine(stackTrace);
            writer.Close();
            #endif
        }
    }
}
