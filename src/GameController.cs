/*
 * Runs one round-based game scene. It builds a vertical stack of ring segments and turns the
 * camera pivot around it as the player drags sideways. It also lowers the camera as the ball falls
 * and tracks progress, score, coins and skins. Awake loads saved data, picks colors and builds the
 * first level; PlayClicked, ShopClicked and Restart rebuild the level from the saved level number,
 * while GameOver and OnContinue end or resume a round. The gameEnded flag gates rotation and
 * progress tracking, and touchPos holds the drag state shared by UpdateInput and
 * UpdateLevelRotation. Money, level, score, record, skin and shop ownership persist through
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
    public Transform cameraPivot;
    public Transform tCamera;
    public Transform tBall;
    public GameObject objSplash;
    public GameObject objNoMoney;
    public GameObject objQuit;
    public GameObject objTutorial;

    [HideInInspector]
    public Ball ballScript;
    public GameObject boosterPrefab;

    private float screenW;

    private Transform middle;

    [HideInInspector]
    public int stage;

    public bool gameEnded;
    public bool gameStarted;

    private Vector3 cameraStartPos;
    private Vector3 cameraStartAngle;

    public MeshFilter meshFilterBg;
    public MeshFilter playerMesh;

    public Material[] gameMaterial;

    [HideInInspector]
    public Color[] gameColors;

    /// <summary>
    /// Indices into gameMaterial and gameColors; both arrays need at least seven entries, since
    /// SetRandomColors writes up to index 6.
    /// </summary>
    public const int MAT_BALL = 0;
    public const int MAT_TRAP = 1;
    public const int MAT_FLOOR = 2;
    public const int MAT_CENTER = 3;
    public const int MAT_WIN = 4;
    public const int MAT_TRAIL = 5;
    public const int MAT_SPLASH = 6;
    public const int MAT_DESTROYED = 7;
    public const int MAT_BG_PART = 8;

    [HideInInspector]
    public float ballOffset = 0.368f;
    [HideInInspector]
    public float cameraOffset = 2.98f;
    [HideInInspector]
    public float stageHeight = 2;

    private float cameraFollowDelta = 2.55f; // how low the ball can go before camera follows it

    private List<GameObject> splashList;

    private Transform tLevel;
    public Texture2D[] textBgParticle;
    public ParticleSystemRenderer bgParticles;
    public GameObject menuGradient;
    public GameObject BtnPlay;
    public GameObject BtnShop;
    public GameObject BtnSounds;
    public GameObject objVisitShop;
    public GameObject objResult;
    public GameObject objShop;
    public Sprite sndOn;
    public Sprite sndOff;
    public Sprite[] btnPlayImg;
    public CanvasGroup buttonsGroup;
    public Text[] txtLvl1;
    public Text[] txtLvl2;
    public Text txtScore;
    public Text txtPlayerMoney;
    public Text txtShopPrice;
    public RectTransform progressMask;

    /// <summary>
    /// Lowest y the ball has reached this round and the y of the finish piece; their ratio drives
    /// both the progress bar and the result percentage.
    /// </summary>
    private float lowestBallPoint;
    private float finishBallPoint;

    [HideInInspector]
    public int score;
    [HideInInspector]
    public int money;
    [HideInInspector]
    public int level;
    public bool levelPassed;
    public GameObject prefabShopBtnItem;
    public Image shopConfirmBtn;
    public int skinSelected;
	public Mesh[] skinMesh;

    [HideInInspector]
    public GameObject myParent;
    [HideInInspector]
    public ShopBtn[] btnScript;

    /// <summary>
    /// One entry per skin, divided by 44 in UpdateSkin, so 44 gives scale 1 and 35 gives about 0.8.
    /// </summary>
    public float[] shopSkinScale = new float[]{44, 44 ,44 ,35 ,30 ,30 ,44, 35, 35, 35, 44, 44};
    /// <summary>
    /// Denominator of the booster roll in LoadLevel; Restart sets it back to 50, and placing a
    /// booster raises it to 150.
    /// </summary>
    private int bonusChance = 50;

    public Object[] stagePrefabs;

    private GameColors activeResColors;

    /// <summary>
    /// touchPos is (-1,-1) while no press is in progress; UpdateInput uses that value to detect the
    /// first frame of a new press.
    /// </summary>
    [HideInInspector]
    public Vector2 touchPos;
    [HideInInspector]
    public Vector2 firstTouchPos;
    [HideInInspector]
    public Vector2 lastTouchPos;
    [HideInInspector]
    public Vector2 touchDelta;
    private float startRotateAngle;

    /// <summary>
    /// Indices into resultText used by ShowResult.
    /// </summary>
    private int TXT_LEVEL_COMPLETED = 1;
    private int TXT_LEVEL = 0;
    private int TXT_COINS = 2;
    private int TXT_COINS_VAL = 3;
    private int TXT_RECORD = 4;
    private int TXT_RECORD_VAL = 5;
    public Text[] resultText;

    private Colors resColors;
    private float rotateAngle;

    /// <summary>
    /// gameEnded starts true so the level neither turns nor tracks progress until play begins. The
    /// ball script must be fetched before LoadLevel, which reads the ball's position, and
    /// LoadSegments must fill stagePrefabs before it; SetBgColor reads the material colors
    /// SetRandomColors has just written.
    /// </summary>
    void Awake() {
        LoadData();
        UpdateMoney();
        gameEnded = true;
        tLevel = transform.Find("level/segments");
        middle = transform.Find("level/Cylinder");
        splashList = new List<GameObject>();
        screenW = Screen.width;

        ballScript = tBall.gameObject.GetComponent<Ball>();
        ballScript.gameController = this;

        cameraStartPos = tCamera.position;
        cameraStartAngle = cameraPivot.localEulerAngles;

        SetRandomColors();
        SetBgColor();
        LoadSegments();
        LoadLevel (0);
        InitShop();
        UpdateSkin();
        txtScore.text = score + "";
		// The shop badge appears only when some unowned skin is affordable with the loaded money.
		objVisitShop.SetActive (CanBuySkin ());
        if (CommonScript.sounds){
        	BtnSounds.GetComponent<Image>().sprite = sndOn;
        }
        else{
	        BtnSounds.GetComponent<Image>().sprite = sndOff;
        }
		CommonScript.i.playMusic ();
    }
    /// <summary>
    /// Pauses only mid-round; while the menu is up gameEnded is true and nothing happens.
    /// </summary>
    public void OnApplicationPause(bool pause){
        if(pause == true){
            if(!gameEnded){
                Pause();
            }
        }
    }
    /// <summary>
    /// Same rule when the app loses focus.
    /// </summary>
    public void OnApplicationFocus(bool focus){
        if(focus == false){
            if(!gameEnded){
                Pause();
            }
        }
    }
    /// <summary>
    /// Captures the camera start again once every Awake has run; Restart restores only the y of
    /// this position.
    /// </summary>
    void Start() {
        cameraStartPos = tCamera.position;
        cameraStartAngle = cameraPivot.localEulerAngles;
    }
    /// <summary>
    /// Spawns the twelve shop buttons under objShop, each turned -90 degrees about z, and gives
    /// each its index so btnScript[s] lines up with skinSelected and the per-skin arrays.
    /// </summary>
    void InitShop() {
        btnScript = new ShopBtn[12];
        float columnStartZ = -120;
        float columnStepZ = 120;
        float rowStepX = 120;
        float rowStartX = -250;
        int s;
        GameObject obj;
        for (int i = 0; i < 4; i++){
            for (int j = 0; j < 3; j++){
                // For example i=2, j=1 gives s=7 at local x -250+2*120 = -10 and z -120+1*120 = 0.
                s = i * 3 + j;
                obj = Instantiate(prefabShopBtnItem, Vector3.zero, Quaternion.Euler(0f, 0f, -90f), objShop.transform);
                // A 4x3 grid: i picks the row and j the column.
                obj.transform.localPosition = new Vector3(rowStartX + i * rowStepX, 0, columnStartZ + j * columnStepZ);
                btnScript[s] = obj.GetComponent<ShopBtn>();
                btnScript[s].SetId(s);
                
            }
        }
    }
    public void UpdateShopSkins(){
        for (int i = 0; i < btnScript.Length; i++)
        {
            btnScript[i].UpdateValues();
        }
    }
    /// <summary>
    /// Loads every GameObject in the Resources folder Segments; LoadLevel uses index 0 as the top
    /// piece and the last index as the bottom piece.
    /// </summary>
    void LoadSegments() {
		stagePrefabs = Resources.LoadAll("Segments", typeof(GameObject));
    }
    /// <summary>
    /// Tears down the previous rings and helper object, then builds a new stack sized from the
    /// level field. stagePrefabs[0] goes at y 0, stageNum-1 random rings follow every 2 units
    /// downward with random yaw, and the last prefab goes at the bottom. It reads the ball's
    /// current y, so the ball has to be reset first.
    /// </summary>
    void LoadLevel(int _level) {
        Destroy(myParent);
        myParent = new GameObject();
        myParent.transform.parent = cameraPivot;
        myParent.transform.localPosition = Vector3.zero;
        
        CommonScript.i.coinsCollected = 0;

        foreach (Transform child in tLevel) {
            Destroy(child.gameObject);
        }
        // Integer division: level 12 gives 20 + 12/5 = 22 rings, and toSegment becomes 12 unless
        // fewer prefabs exist.
        int stageNum = 20 + level / 5;
        int fromSegment = 0;
        int toSegment = stagePrefabs.Length - 1; // - 1 mean it won't take the last one, start platform is taken
        if (10 + (level/5) < toSegment) {
            toSegment = 10 + (level/5);
        }
        // The central cylinder's height grows with the ring count.
        middle.localScale = new Vector3 (1.05f, stageNum * 2, 1.05f);
        Instantiate(stagePrefabs[0], Vector3.zero, Quaternion.identity, tLevel);
        for (int i = 1; i < stageNum; i++){
			// Random.Range with ints excludes toSegment, so the last prefab in stagePrefabs is
			// never picked here.
			Instantiate(stagePrefabs[Random.Range(fromSegment, toSegment)], Vector3.down * 2f * i, Quaternion.Euler(0, Random.Range(0, 360), 0), tLevel);
			// A ring gets a booster with a chance of one in bonusChance, which is 150 right after a
			// booster and drops by one for each ring without one.
			if(Random.Range(0, bonusChance) == 0){
                bonusChance = 150;
				Instantiate(boosterPrefab, Vector3.down * 2f * i, Quaternion.Euler(0, Random.Range(0, 360), 0), tLevel);
			}
			else{
				bonusChance--;
			}
	    }
        // The finish piece sits at y -2*stageNum, the same value stored in finishBallPoint; 22
        // rings put it at y -44.
        Instantiate(stagePrefabs[stagePrefabs.Length - 1], Vector3.down * 2f * stageNum, Quaternion.identity, tLevel);
        bgParticles.material.SetTexture("_MainTex", textBgParticle[Random.Range(0, textBgParticle.Length)]);

        lowestBallPoint = ballScript.transform.position.y;
        finishBallPoint = stageNum * -2;
        // Current and next level numbers are shown 1-based: level 0 shows 1 and 2.
        txtLvl1[0].text = level + 1 + "";
        txtLvl1[1].text = txtLvl1[0].text;
        txtLvl2[0].text = level + 2 + "";
        txtLvl2[1].text = txtLvl2[0].text;
    }
    /// <summary>
    /// Input is read first so the pivot turns from this frame's drag; camera and progress then
    /// follow the ball's position.
    /// </summary>
    void Update() {
        UpdateInput();
        UpdateLevelRotation();
        UpdateCameraScroll();
        UpdateLevelProgress();
    }
    /// <summary>
    /// The bar grows only when the ball reaches a new low, so bouncing back up never shrinks it.
    /// Its width is lowest/finish times 293: ball at -22 with finish -44 gives 146.5.
    /// </summary>
    void UpdateLevelProgress() {
        if (!gameEnded) {
            if (ballScript.transform.position.y < lowestBallPoint) {
                lowestBallPoint = ballScript.transform.position.y;
                progressMask.sizeDelta = new Vector2(lowestBallPoint / finishBallPoint * 293, progressMask.sizeDelta.y);
            }
            txtScore.text = score + "";
        }
    }
    public void AddScore(int inc){
        score += inc;
    }
    /// <summary>
    /// The camera only moves down. Once the ball is 2.55 or more below it, the camera snaps to
    /// exactly 2.55 above the ball, so a ball at -3 with the camera at 0 moves the camera to -0.45.
    /// </summary>
    public void UpdateCameraScroll() {
        if (tBall.position.y - tCamera.position.y <= -cameraFollowDelta) {
            tCamera.position = new Vector3(tCamera.position.x, tBall.position.y + cameraFollowDelta, tCamera.position.z);
        }
    }
    /// <summary>
    /// Picks this round's palette and writes it into the shared materials, so every object using
    /// them changes at once.
    /// </summary>
    public void SetRandomColors() {
		activeResColors = new GameColors();
		
		activeResColors.colBall = new Color(Random.Range(0.5f, 1f), Random.Range(0.5f, 1f), Random.Range(0.5f, 1f), 1f);
		activeResColors.colTrap = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);
		activeResColors.colFloor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);
		activeResColors.colCenter = new Color(Random.Range(0.2f, 0.6f), Random.Range(0.2f, 0.6f), Random.Range(0.2f, 0.6f), 1f);
		
        // The colors applied below come from a random entry of the Colors resource list, which
        // replaces activeResColors.
        LoadRandomResColors();

		gameColors = new Color[gameMaterial.Length];
		gameColors[MAT_BALL] = activeResColors.colBall;
		// Multiplying a Color by 0.5 also halves its alpha, so trail and splash are half-bright,
		// half-transparent versions of the ball color.
		gameColors[MAT_TRAIL] = gameColors[MAT_BALL] * 0.5f;
		gameColors[MAT_TRAP] = activeResColors.colTrap;
		gameColors[MAT_FLOOR] = activeResColors.colFloor;
		gameColors[MAT_CENTER] = activeResColors.colCenter;
		// The win color is a fresh random value each time; presets do not carry one.
		gameColors[MAT_WIN] = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);

        gameColors[MAT_SPLASH] = gameColors[MAT_BALL] * 0.5f;

        gameMaterial[MAT_BALL].color = gameColors[MAT_BALL];
		// Trail and splash materials take their tint through the _TintColor property rather than
		// the main color.
		gameMaterial[MAT_TRAIL].SetColor ("_TintColor", gameColors[MAT_TRAIL]);
		gameMaterial[MAT_TRAP].color = gameColors[MAT_TRAP];
		gameMaterial[MAT_FLOOR].color = gameColors[MAT_FLOOR];
		gameMaterial[MAT_CENTER].color = gameColors[MAT_CENTER];
		gameMaterial[MAT_WIN].color = gameColors[MAT_WIN];
		gameMaterial[MAT_SPLASH].SetColor ("_TintColor", gameColors[MAT_SPLASH]) ;
	}

    /// <summary>
    /// Same steps as SetRandomColors but uses the last entry of the Colors list, which is where
    /// SaveColors appends.
    /// </summary>
    public void SetLastColor(){
        resColors = Resources.Load<Colors>("Colors");
        activeResColors = resColors.gameColors[resColors.gameColors.Count - 1];
        gameColors = new Color[gameMaterial.Length];
        gameColors[MAT_BALL] = activeResColors.colBall;
        gameColors[MAT_TRAIL] = gameColors[MAT_BALL] * 0.5f;
        gameColors[MAT_TRAP] = activeResColors.colTrap;
        gameColors[MAT_FLOOR] = activeResColors.colFloor;
        gameColors[MAT_CENTER] = activeResColors.colCenter;
        gameColors[MAT_WIN] = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);

        gameColors[MAT_SPLASH] = gameColors[MAT_BALL] * 0.5f;

        gameMaterial[MAT_BALL].color = gameColors[MAT_BALL];
        gameMaterial[MAT_TRAIL].SetColor("_TintColor", gameColors[MAT_TRAIL]);
        gameMaterial[MAT_TRAP].color = gameColors[MAT_TRAP];
        gameMaterial[MAT_FLOOR].color = gameColors[MAT_FLOOR];
        gameMaterial[MAT_CENTER].color = gameColors[MAT_CENTER];
        gameMaterial[MAT_WIN].color = gameColors[MAT_WIN];
        gameMaterial[MAT_SPLASH].SetColor("_TintColor", gameColors[MAT_SPLASH]);
    }
    /// <summary>
    /// Mouse wins over touch when both are down, and only the first touch is read. While the
    /// tutorial or pause panel is open, drags and Escape are ignored.
    /// </summary>
    void UpdateInput(){
        if (objTutorial.activeInHierarchy || objPause.activeInHierarchy){
            return;
        }
		lastTouchPos = touchPos;
		if (Input.GetMouseButton(0)){
			// First frame of a press: remember where it started and the pivot's yaw, so later
			// frames rotate relative to that start.
			if (touchPos == -Vector2.one){
				firstTouchPos = Input.mousePosition;
				startRotateAngle = cameraPivot.localEulerAngles.y;
                lastTouchPos = touchPos;
            }
			touchPos = Input.mousePosition;
			// Start minus current, so dragging right gives a negative x.
			touchDelta = firstTouchPos - touchPos;
		}
		else if (Input.touchCount > 0){
			if (touchPos == -Vector2.one){
				firstTouchPos = Input.touches[0].position;
				startRotateAngle = cameraPivot.localEulerAngles.y;
                lastTouchPos = touchPos;
            }
			touchPos = Input.touches[0].position;
			touchDelta = firstTouchPos - touchPos;
		}
		else if (touchPos.x >= 0){
			touchPos = -Vector2.one;
            lastTouchPos = -Vector2.one;
            touchDelta = Vector2.zero;
		}
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            BackClicked();
        }
    }
    /// <summary>
    /// Escape, in priority: shop back to menu, close the quit dialog, open the quit dialog from the
    /// menu, otherwise pause a running round.
    /// </summary>
    void BackClicked(){
        if(objShop.activeInHierarchy)
        {
            ShowShop(false);
            ShowMenu(true);
        }
        else if (objQuit.activeInHierarchy)
        {
            objQuit.SetActive(false);
        }
        else if (menuGradient.activeInHierarchy)
        {
            objQuit.SetActive(true);
        }
        else
        {
            if(!gameEnded){
                Pause();
            }
        }
    }

    /// <summary>
    /// Appends the current palette to the loaded Colors asset's list.
    /// </summary>
    void SaveColors() {
        resColors = Resources.Load<Colors>("Colors");
        Debug.Log("Loading colros " + resColors.gameColors.Count);
        resColors.gameColors.Add(activeResColors);
    }
    void LoadRandomResColors() {
        resColors = Resources.Load<Colors>("Colors");
        activeResColors = resColors.gameColors[Random.Range(0, resColors.gameColors.Count)];
    }
    /// <summary>
    /// On a 1080-pixel-wide screen, dragging 540 pixels right gives touchDelta.x -540 and turns the
    /// pivot 240 degrees from its start yaw; a full-width drag is 480 degrees.
    /// </summary>
    void UpdateLevelRotation() {
        if (touchPos == -Vector2.one || gameEnded) {
            return;
        }
        rotateAngle = startRotateAngle - touchDelta.x / screenW * 480;
        cameraPivot.localEulerAngles = new Vector3(cameraPivot.localEulerAngles.x, rotateAngle, cameraPivot.localEulerAngles.z);
    }
    /// <summary>
    /// On a loss the score is wiped, deferred to the result timer's callback when ads are enabled.
    /// On a pass, a new record and the score are saved. Either way the menu and result panel appear
    /// and money is saved.
    /// </summary>
    public void GameOver(bool passed) {
        Debug.Log("game over " + passed);
        if(!passed)
        {
            if (CustomBrirevio.i.adsEnabled)
            {
                CustomBrirevio.i.StartResultTimer(delegate {
                    Debug.Log("Action");
                    ResetScore();
                });
            }
            else
            {
                ResetScore();
            }
        }
        else
        {

            if(score > CommonScript.i.record)
            {
                CommonScript.i.record = score;
                PlayerPrefs.SetInt("record", CommonScript.i.record);
            }

            PlayerPrefs.SetInt("score", score);
        }
        levelPassed = passed;
		gameEnded = true;
		ShowMenu (true);
        ShowResult(true);

        PlayerPrefs.SetInt("money", CommonScript.i.gameController.money);

    }

    /// <summary>
    /// Both branches zero and save the score; the record is raised first if this score beats it.
    /// </summary>
    void ResetScore()
    {
        if (score > CommonScript.i.record)
        {
            CommonScript.i.record = score;
            PlayerPrefs.SetInt("record", CommonScript.i.record);
            score = 0;
            PlayerPrefs.SetInt("score", 0);
            UnityEngine.Debug.Log("resetting score");
        }
        else
        {
            score = 0;
            PlayerPrefs.SetInt("score", 0);
        }
    }

    /// <summary>
    /// Reloads money, level, score and skin from PlayerPrefs, so unsaved in-memory changes are
    /// dropped. It then resets camera height and pivot yaw, clears splashes and rebuilds the level.
    /// ballScript.Restart must run before LoadLevel, which records the ball's y as its starting low
    /// point.
    /// </summary>
    public void Restart() {
        startRotateAngle = 0;
        rotateAngle = 0;
        bonusChance = 50;
        LoadData();
        tCamera.position = new Vector3(tCamera.position.x, cameraStartPos.y, tCamera.position.z);
        cameraPivot.localEulerAngles = new Vector3(0, 0, 0);
        gameEnded = false;
        DestroySplashes();
        ballScript.Restart();

        LoadLevel(level);
        UpdateSkin();
    }
    /// <summary>
    /// skinSelected indexes both skinMesh and shopSkinScale, so it must be below both lengths.
    /// </summary>
    public void UpdateSkin() {
		playerMesh.mesh = skinMesh[skinSelected];
        playerMesh.transform.localScale = Vector3.one * (shopSkinScale[skinSelected] / 44);
    }
    void DestroySplashes() {
        for (int i = 0; i < splashList.Count; i++) {
            Destroy(splashList[i]);
        }
        splashList.Clear();
    }

    /// <summary>
    /// Gives the background mesh four vertex colors alternating 1.3x and 2x the center material
    /// color; it reads that material, so it must follow SetRandomColors.
    /// </summary>
    public void SetBgColor() {
        Mesh mesh = meshFilterBg.mesh;
        Color[] colors = new Color[] {
            gameMaterial[MAT_CENTER].color * 1.3f,
            gameMaterial[MAT_CENTER].color * 2f,
            gameMaterial[MAT_CENTER].color * 1.3f,
            gameMaterial[MAT_CENTER].color * 2f
        };
        mesh.colors = colors;
    }
    GameObject tempObj;
    /// <summary>
    /// Lifted 0.01 above the hit point so it does not sit inside the surface, and parented to that
    /// surface so it turns with it; splashList lets restarts remove it.
    /// </summary>
    public void AddSplash(Vector3 impact, Transform surface) {
        tempObj = Instantiate(objSplash, impact + Vector3.up * 0.01f, Quaternion.identity);
        tempObj.GetComponent<Splash>().SetMaterial(gameMaterial[MAT_SPLASH]);
        tempObj.transform.parent = surface;
        splashList.Add(tempObj);
    }
    void StartGame() {
        gameEnded = false;
    }
    /// <summary>
    /// The shop badge follows CanBuySkin, not _show, so it can stay visible while the menu is
    /// hidden.
    /// </summary>
    void ShowMenu(bool _show){
        BtnPlay.SetActive(_show);
        BtnShop.SetActive(_show);
        BtnSounds.SetActive (_show);
        menuGradient.SetActive(_show);
        objVisitShop.SetActive(CanBuySkin());
    }
    void ShowShop(bool _show) {
        objShop.SetActive(_show);
    }
    /// <summary>
    /// Uses the same ratio as the progress bar, truncated: lowest -30 of finish -44 gives 68.
    /// </summary>
    void ShowResult(bool _show) {
        int displayPercent;
        if(levelPassed)
        {
            displayPercent = 100;
        }
        else
        {
            displayPercent = (int)((lowestBallPoint / finishBallPoint) * 100);
        }
        resultText[TXT_LEVEL].gameObject.SetActive(levelPassed);
        resultText[TXT_LEVEL].text = LocalizationManager.i.GetText("LEVEL") + " " + (level + 1);
        resultText[TXT_RECORD_VAL].text = CommonScript.i.record + "";
        resultText[TXT_COINS_VAL].text = CommonScript.i.coinsCollected + "";
        resultText[TXT_LEVEL_COMPLETED].text = displayPercent + "% " + LocalizationManager.i.GetText("COMPLETED");

        objResult.SetActive(_show);
    }
    /// <summary>
    /// With ads enabled, a pending video or forced ad takes this click instead and the round does
    /// not start. Otherwise the panels hide, a new palette is applied and the level is rebuilt; the
    /// tutorial appears until its flag is saved.
    /// </summary>
    public void PlayClicked(){
        if (CustomBrirevio.i.adsEnabled && CustomBrirevio.i.canPlayVideoAd)
        {
            UnityEngine.Debug.Log("Video Add");
            CustomBrirevio.i.StopResultTimer();
            return;
        }
        if (CustomBrirevio.i.adsEnabled && CustomBrirevio.i.canPlayForcedAd)
        {
            CustomBrirevio.i.PlayForcedAd();
            return;
        }

        ShowMenu(false);
        ShowShop(false);
        ShowResult(false);

        SetRandomColors();
        SetBgColor();
        Restart();
        if(!CommonScript.i.GetBool("tutorial"))
        {
            objTutorial.SetActive(true);
        }
	}
    /// <summary>
    /// Resumes the same round without rebuilding the level or reloading data: score and progress
    /// stay, splashes are cleared, and the ball is put back in play and boosted.
    /// </summary>
    public void OnContinue(){
        Debug.Log("Ads complete");
        ShowMenu(false);
        ShowShop(false);
        ShowResult(false);
        gameEnded = false;
        DestroySplashes();
        ballScript.ContinueRestart();
        UpdateSkin();
        ballScript.Boost();
    }
    /// <summary>
    /// Rebuilds the level behind the shop so the chosen skin is shown on the ball.
    /// </summary>
    public void ShopClicked(){
        btnScript[skinSelected].Select();
        ShowResult(false);
        ShowMenu(false);
        ShowShop(true);
        Restart();
    }

    public void SoundsClicked(){
        CommonScript.sounds = !CommonScript.sounds;
        if (CommonScript.sounds){
        	BtnSounds.GetComponent<Image>().sprite = sndOn;
        }
        else{
	        BtnSounds.GetComponent<Image>().sprite = sndOff;
        }

        if(!CommonScript.sounds)
        {
            CommonScript.i.StopMusic();
        }
        else
        {
            CommonScript.i.playMusic();
        }

        CommonScript.i.SaveBool ("sounds", CommonScript.sounds);
    }
    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for missing keys, so a first launch starts at level 0 with no
    /// money and skin 0.
    /// </summary>
    public void LoadData(){
    	money = PlayerPrefs.GetInt("money");
		level = PlayerPrefs.GetInt("level");
    	score = PlayerPrefs.GetInt("score");
		skinSelected = PlayerPrefs.GetInt("skinSelected");
        CommonScript.sounds = CommonScript.i.GetBool("sounds");

        CommonScript.i.record = PlayerPrefs.GetInt("record");
    }
    /// <summary>
    /// Score is not written here; GameOver and ResetScore save it.
    /// </summary>
    public void SaveData(){
    	PlayerPrefs.SetInt("money", money);
    	PlayerPrefs.SetInt("level", level);
		PlayerPrefs.SetInt("skinSelected", skinSelected);
        CommonScript.i.SaveBool ("sounds", CommonScript.sounds);
        PlayerPrefs.SetInt("record", CommonScript.i.record);
    }
	public void UpdateMoney(){
		txtPlayerMoney.text = money + "";
	}
    /// <summary>
    /// Coins count toward both the round's total, shown on the result panel, and the persistent
    /// balance.
    /// </summary>
    public void AddMoney(int amount)
    {
        CommonScript.i.coinsCollected += amount;
        money += amount;
        UpdateMoney();
    }
	/// <summary>
	/// Skin value 2 means owned: save the choice and start playing. Value 4 means buyable: pay the
	/// price, mark it owned, refresh the buttons and save. Any other value does nothing.
	/// </summary>
	public void ShopConfirm(){
        if(CommonScript.i.playerSkinValue[skinSelected] == 2)
        {
            PlayerPrefs.SetInt("skinSelected", skinSelected);
            PlayClicked();
            return;
        }
        if(CommonScript.i.playerSkinValue[skinSelected] == 4)
        {
            if (money >= CommonScript.i.playerSkinPrice[skinSelected])
            {
                money -= CommonScript.i.playerSkinPrice[skinSelected];
                UpdateMoney();
                CommonScript.i.playerSkinValue[skinSelected] = 2;
                UpdateShopSkins();
                shopConfirmBtn.sprite = CommonScript.i.gameController.btnPlayImg[0];
                txtShopPrice.gameObject.SetActive(false);
                SaveShop();
                SaveData();
            }
            else
            {
                // Turning the popup off and on re-runs NoMoney.OnEnable, restarting its fade even
                // if it was already showing.
                objNoMoney.SetActive(false);
                objNoMoney.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Keys run skin[0] to skin[11]; LoadShop reads them back, so a skin never saved loads as 0.
    /// </summary>
    public void SaveShop(){
        for (int i = 0; i < 12; i++){
            PlayerPrefs.SetInt("skin[" + i + "]", CommonScript.i.playerSkinValue[i]);
        }
	}

	public void LoadShop(){
        CommonScript.i.playerSkinValue = new int[12];
        for (int i = 0; i < 12; i++)
        {
            CommonScript.i.playerSkinValue[i] = PlayerPrefs.GetInt("skin[" + i + "]");
        }
    }
    /// <summary>
    /// True if any skin with value 0 or 4 costs no more than the current money.
    /// </summary>
    public bool CanBuySkin()
    {
        for (int i = 0; i < 12; i++)
        {
            if(CommonScript.i.playerSkinValue[i] == 0 || CommonScript.i.playerSkinValue[i] == 4)
            {
                if (CommonScript.i.playerSkinPrice[i] <= money)
                {
                    return true;
                }
            }
        }
        return false;
    }
    public void ConfirmQuit()
    {
        Application.Quit();
    }
    public void CancelQuit()
    {
        objQuit.SetActive(false);
    }


    public void TutorialClicked()
    {
        objTutorial.SetActive(false);
        CommonScript.i.SaveBool("tutorial", true);
    }

    public GameObject objPause;
    /// <summary>
    /// timeScale 0 stops every deltaTime-driven motion, such as NoMoney's fade and SegmentMove's
    /// swing, until Unpause sets it back to 1.
    /// </summary>
    public void Pause()
    {
        objPause.SetActive(true);
        Time.timeScale = 0;
    }
    public void Unpause()
    {
        objPause.SetActive(false);
        Time.timeScale = 1;
    }
}
