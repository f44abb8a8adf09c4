/*
 * Drives the main menu scene. On wake it loads saved settings and ads. Each frame it turns raw
 * mouse presses into button clicks using 2D point raycasts, routed by whichever layer is on top:
 * the redirect dialog, the exit dialog, the reward layer, or the menu. Handlers change shared
 * static state in GameParams (control type, sound, coins, the invited-friend list) and save it at
 * once. Facebook flows chain through callbacks: init, then login, then either a feed share or an
 * app invite that pays coins for new friends. Rewarded video ads and a remote redirect check also
 * run, and their results show in the sliding toast notice.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Needs an AudioSource on the same GameObject and every public GameObject field assigned, because
/// Start and Update dereference them with no null checks.
/// </summary>
public class HomeController : MonoBehaviour
{
    /// <summary>
    /// Raycast hits are matched against these buttons by reference, so each needs a 2D collider.
    /// The ones enabled or disabled elsewhere must have a BoxCollider2D.
    /// </summary>
    public GameObject startBt;
    public GameObject rateBt;
    public GameObject tiltBt;
    public GameObject touchBt;
    public GameObject fbBt;
    public GameObject soundBt;
    public GameObject addCoinBt;
    public GameObject arrowLeftBt;
    public GameObject arrowRightBt;
    /// <summary>
    /// Slides horizontally between x = 0 for touch mode and x = -6.23 for tilt mode.
    /// UpdateControlTypeBt and both slide coroutines must use the same two positions.
    /// </summary>
    public GameObject controlFrameObj;
    public GameObject controlModeText;
    /// <summary>
    /// Toast panel. ToastFailed and ToastSuccess recolor noticeText and noticeBorder and show this
    /// object, then FadeOut slides it away and deactivates it.
    /// </summary>
    public GameObject noticeObj;
    public GameObject noticeText;
    public GameObject noticeBorder;
    /// <summary>
    /// FlickBtSched moves this pointer next to the start or rate label before that label blinks.
    /// </summary>
    public GameObject hand;
    public GameObject startText;
    public GameObject rateText;
    public GameObject totalCoinText;
    /// <summary>
    /// Escape toggles this dialog. While it is active, only yesBt and noBt react to presses.
    /// </summary>
    public GameObject exitDialog;
    public GameObject yesBt;
    public GameObject noBt;

    /// <summary>
    /// UpdateSoundBt swaps soundBt between these two sprites according to GameParams.sound.
    /// </summary>
    public Sprite soundOn;
    public Sprite soundOff;

    /// <summary>
    /// Holds the button pressed on the current mouse-down. A click fires only if the mouse-up lands
    /// on this same object, and the field is cleared after every release.
    /// </summary>
    GameObject selectedObj;

    /// <summary>
    /// Rest positions captured in Start. Every mouse-up writes them back to undo the pressed-down
    /// nudge.
    /// </summary>
    Vector3 startPos;
    Vector3 ratePos;
    Vector3 tiltPos;
    Vector3 touchPos;
    Vector3 fbPos;
    Vector3 soundPos;
    Vector3 addCoinPos;
    Vector3 yesPos;
    Vector3 noPos;
    Vector3 arrowLeftPos;
    Vector3 arrowRightPos;

    /// <summary>
    /// Click sound passed to GameParams.PlaySound by most handlers.
    /// </summary>
    AudioSource btClick;

    /// <summary>
    /// InitVideoAds passes this value to Advertisement.Initialize.
    /// </summary>
    [SerializeField]
    private string androidGameId = "1666215";

    [SerializeField]
    private string iosGameId = "not yet";

    /// <summary>
    /// When true, Unity Ads is initialized in test mode.
    /// </summary>
    [SerializeField]
    private bool enableTestMode;

    /// <summary>
    /// Decides whether CallFBShareFeed passes FeedProperties or null as the feed properties.
    /// </summary>
    public bool IncludeFeedProperties;

    /// <summary>
    /// Written by the login callbacks with the raw result text, or with the error text in the share
    /// path.
    /// </summary>
    protected string lastResponse = string.Empty;

    private Dictionary<string, string[]> FeedProperties = new Dictionary<string, string[]>();

    /// <summary>
    /// Awake runs before Start, so GameParams save data is loaded before Start reads sound, control
    /// type and coins to draw the menu. The interstitial is requested only when none is loaded, so
    /// it can be ready when the start flicker ends and shows it.
    /// </summary>
    void Awake()
    {
        AdmobUtils.InitMobileApp();
        GameParams.GetSaveData();
        AdmobUtils.showAdmobBanner();
        if(!AdmobUtils.isInterstitialLoaded()){
            AdmobUtils.loadInterstitial();
        }
    }
    
    // Use this for initialization
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Capture the rest positions before any press can nudge a button. The mouse-up branch in
        // Update restores all fourteen buttons from these values.
        startPos = startBt.transform.localPosition;
        ratePos = rateBt.transform.localPosition;
        tiltPos = tiltBt.transform.localPosition;
        touchPos = touchBt.transform.localPosition;
        fbPos = fbBt.transform.localPosition;
        soundPos = soundBt.transform.localPosition;
        addCoinPos = addCoinBt.transform.localPosition;
        yesPos = yesBt.transform.localPosition;
        noPos = noBt.transform.localPosition;
        arrowLeftPos = arrowLeftBt.transform.localPosition;
        arrowRightPos = arrowRightBt.transform.localPosition;
        rewardClosePos = rewardCloseBt.transform.localPosition;
        rewardVideoPos = rewardVideoBt.transform.localPosition;
        rewardFbInvitePos = rewardFbInviteBt.transform.localPosition;

        // The click sound source must sit on this same GameObject.
        btClick = GetComponent<AudioSource>();
        // Sync the control frame, sound icon and coin total to the values Awake loaded.
        UpdateControlTypeBt();
        UpdateSoundBt();
        UpdateTotalCoin();

        // Both start asynchronous work; the redirect check may later open a dialog that takes over
        // all input.
        InitVideoAds();
        InitGetRedirect();
    }

    // Update is called once per frame
    void Update()
    {
        // Escape does nothing while the redirect dialog shows. Otherwise it first closes the
        // reward layer, and only when that layer is hidden does it toggle the exit dialog. The
        // return also skips UpdateVideoRewardBt for this frame.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(redirectDialog.activeSelf){
                return;
            }
            if(rewardLayer.activeSelf){
                SetActiveRewardLayer(false);
                return;
            }
            exitDialog.SetActive(!exitDialog.activeSelf);
            return;
        }
        else if (Input.GetMouseButtonDown(0))
        {
            // RaycastAll with a zero direction acts as a point query: it returns every 2D collider
            // under the pointer in world space.
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hits = Physics2D.RaycastAll(pos, Vector2.zero);
            foreach (RaycastHit2D hit in hits)
            {
                if (hit.collider != null)
                {
                    GameObject obj = hit.collider.gameObject;
                    // Layers are checked in priority order, so only the top layer's buttons
                    // respond and menu buttons underneath are ignored. The redirect update button
                    // acts on press rather than release, and it is the only thing that responds
                    // while that dialog is up.
                    if(redirectDialog.activeSelf){
                        if (obj == redirectUpdateBt)
                        {
                            OnRedirectUpdateBtClick();
                            return;
                        }

                    }else if (exitDialog.activeSelf)
                    {
                        if (obj == yesBt || obj == noBt)
                        {
                            selectedObj = obj;
                            // Nudge 0.02 units right and down so the button looks pressed; the
                            // mouse-up branch puts it back from the saved rest position.
                            obj.transform.Translate(0.02f, -0.02f, 0);
                            return;
                        }
                    }
                    else if (rewardLayer.activeSelf)
                    {
                        if (obj == rewardVideoBt || obj == rewardFbInviteBt || obj == rewardCloseBt)
                        {
                            selectedObj = obj;
                            obj.transform.Translate(0.02f, -0.02f, 0);
                            return;
                        }
                    }
                    else
                    {
                        if (obj == startBt || obj == rateBt || obj == tiltBt || obj == touchBt
                            || obj == fbBt || obj == soundBt || obj == addCoinBt
                           || obj == arrowLeftBt || obj == arrowRightBt)
                        {
                            selectedObj = obj;
                            obj.transform.Translate(0.02f, -0.02f, 0);
                            return;
                        }
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Every button is restored no matter which one was pressed, so a press that drags off
            // its button still pops back up.
            startBt.transform.localPosition = startPos;
            rateBt.transform.localPosition = ratePos;
            tiltBt.transform.localPosition = tiltPos;
            touchBt.transform.localPosition = touchPos;
            fbBt.transform.localPosition = fbPos;
            soundBt.transform.localPosition = soundPos;
            addCoinBt.transform.localPosition = addCoinPos;
            yesBt.transform.localPosition = yesPos;
            noBt.transform.localPosition = noPos;
            arrowLeftBt.transform.localPosition = arrowLeftPos;
            arrowRightBt.transform.localPosition = arrowRightPos;
            rewardCloseBt.transform.localPosition = rewardClosePos;
            rewardFbInviteBt.transform.localPosition = rewardFbInvitePos;
            rewardVideoBt.transform.localPosition = rewardVideoPos;

            // Test again under the release point. A handler runs only when the object released
            // over equals selectedObj, so pressing one button and releasing on another does
            // nothing.
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hits = Physics2D.RaycastAll(pos, Vector2.zero);
            foreach (RaycastHit2D hit in hits)
            {
                if (hit.collider != null)
                {
                    if (hit.collider.gameObject == startBt && selectedObj == startBt)
                    {
                        OnStartClick();
                        selectedObj = null;
                    }
                    else if (hit.collider.gameObject == rateBt && selectedObj == rateBt)
                    {
                        OnRateClick();
                        selectedObj = null;
                    }
                    else if (hit.collider.gameObject == tiltBt && selectedObj == tiltBt)
                    {
                        OnTiltClick();
                        selectedObj = null;
                    }
                    else if (hit.collider.gameObject == touchBt && selectedObj == touchBt)
                    {
                        OnTouchClick();
                        selectedObj = null;
                    }
                    else if (hit.collider.gameObject == fbBt && selectedObj == fbBt)
                    {
                        OnFBClick();
                        selectedObj = null;
                    }
                    else if (hit.collider.gameObject == soundBt && selectedObj == soundBt)
                    {
                        OnSoundClick();
                        selectedObj = null;
                    }
                    else if (hit.collider.gameObject == addCoinBt && selectedObj == addCoinBt)
                    {
                        OnAddCoinClick();
                        selectedObj = null;
                    }
                    else if (hit.collider.gameObject == yesBt && selectedObj == yesBt)
                    {
                        OnYesClick();
                        selectedObj = null;
                    }
                    else if (hit.collider.gameObject == noBt && selectedObj == noBt)
                    {
                        OnNoClick();
                        selectedObj = null;
                    } else if (hit.collider.gameObject == arrowLeftBt && selectedObj == arrowLeftBt)
                    {
                        ArrowLeftClick();
                        selectedObj = null;
                    }
                    else if (hit.collider.gameObject == arrowRightBt && selectedObj == arrowRightBt)
                    {
                        ArrowRightClick();
                        selectedObj = null;
                    }else if(hit.collider.gameObject == rewardVideoBt && selectedObj == rewardVideoBt){
                        OnRewardVideoBtClick();
                        selectedObj = null;
                    }else if(hit.collider.gameObject == rewardCloseBt && selectedObj == rewardCloseBt){
                        OnRewardCloseBtClick();
                        selectedObj = null;
                    }
                    else if(hit.collider.gameObject == rewardFbInviteBt && selectedObj == rewardFbInviteBt){
                        OnRewardFbInviteBtClick();
                        selectedObj = null;
                    }
                }
            }
            // Cleared even when nothing was hit, so the next press starts fresh.
            selectedObj = null;
        }
        // Polled on every frame that did not return early, so the video button lights up as soon
        // as an ad becomes ready while the reward layer is open.
        UpdateVideoRewardBt();
    }

    void OnStartClick()
    {
        GameParams.PlaySound(btClick);
        StartCoroutine(FlickBtSched(true));
    }

    void OnRateClick()
    {
        GameParams.PlaySound(btClick);
        StartCoroutine(FlickBtSched(false));
    }

    void OnTiltClick()
    {
        GameParams.PlaySound(btClick);
        // Set and persist the mode, then redraw the frame in place with no slide animation.
        GameParams.controlType = GameParams.TILT;
        GameParams.SaveControlType();
        UpdateControlTypeBt();
    }

    void OnTouchClick()
    {
        GameParams.PlaySound(btClick);
        GameParams.controlType = GameParams.TOUCH;
        GameParams.SaveControlType();
        UpdateControlTypeBt();
    }

    /// <summary>
    /// Share path. When already logged in, the feed is posted at once. Otherwise init or login
    /// starts, and OnShareInitComplete and LoginShareCallback carry on to CallFBShareFeed after a
    /// successful login.
    /// </summary>
    void OnFBClick()
    {
        GameParams.PlaySound(btClick);
        if (FB.IsLoggedIn)
        {
            CallFBShareFeed();

        }
        else
        {
            if (!FB.IsInitialized)
            {
                CallFBShareInit();
            }
            else if (!FB.IsLoggedIn)
            {
                CallFBShareLogin();
            }
        }
    }

    void OnSoundClick()
    {
        GameParams.PlaySound(btClick);
        // Flip and persist the sound flag, then swap the icon to match.
        GameParams.sound = !GameParams.sound;
        GameParams.SaveSound();
        UpdateSoundBt();
    }

    void OnAddCoinClick()
    {
        GameParams.PlaySound(btClick);
        // Shows the reward layer and hides this button. The close button or Escape reverses both.
        SetActiveRewardLayer(true);
    }

    /// <summary>
    /// Invite path. When logged in it invites at once. Otherwise CallFBInit leads through
    /// OnInitComplete and CallFBLogin to LoginCallback, which calls InviteFacebook on success.
    /// </summary>
    void OnAddCoinInviteClick(){
        GameParams.PlaySound(btClick);
        if (FB.IsLoggedIn)
        {
            InviteFacebook();
        }
        else
        {
            if (!FB.IsInitialized)
            {
                CallFBInit();
            }
            else if (!FB.IsLoggedIn)
            {
                CallFBLogin();
            }
        }
    }

    void OnYesClick(){
        GameParams.PlaySound(btClick);
        // In the exit dialog the yes button opens the store page, and the app keeps running.
        Application.OpenURL("market://details?id=com.telletor.roadracing");
    }

    void OnNoClick()
    {
        GameParams.PlaySound(btClick);
        Application.Quit();
    }

    void ArrowLeftClick()
    {
        GameParams.PlaySound(btClick);
        StartCoroutine(MoveControlFrameLeft(0.3f));
    }

    void ArrowRightClick()
    {
        GameParams.PlaySound(btClick);
        StartCoroutine(MoveControlFrameRight(0.3f));
    }

    /// <summary>
    /// Switches to touch mode. The label and the saved control type change at once, then the frame
    /// slides from x = -6.23 to 0 over overTime. With overTime 0.3, after 0.15 s t = 0.5 and x =
    /// -3.115. The left arrow is disabled at the start and the right arrow is enabled only at the
    /// end, so neither arrow can be pressed during the slide and two slides cannot overlap.
    /// </summary>
    IEnumerator MoveControlFrameLeft(float overTime)
    {
        controlModeText.GetComponent<TextMesh>().text = "Touch Mode";
        arrowLeftBt.GetComponent<BoxCollider2D>().enabled = false;
        arrowLeftBt.GetComponent<SpriteRenderer>().color = new Color(47.0f / 255f, 47.0f / 255f, 47.0f / 255f);
        GameParams.controlType = GameParams.TOUCH;
        GameParams.SaveControlType();
        float time = Time.time;
        while (time + overTime > Time.time)
        {
            float x = Mathf.Lerp(-6.23f, 0f, (Time.time - time) / overTime);
            controlFrameObj.transform.localPosition = new Vector3(x, 0, 0);
            yield return null;
        }
        // The loop exits before t reaches 1, so the final position is set exactly here.
        controlFrameObj.transform.localPosition = new Vector3(0, 0, 0);
        arrowRightBt.GetComponent<BoxCollider2D>().enabled = true;
        arrowRightBt.GetComponent<SpriteRenderer>().color = Color.white;

    }

    /// <summary>
    /// Mirror of MoveControlFrameLeft for tilt mode: the frame slides from 0 to -6.23, and the left
    /// arrow is enabled again when the slide is done.
    /// </summary>
    IEnumerator MoveControlFrameRight(float overTime)
    {
        controlModeText.GetComponent<TextMesh>().text = "Tilt Mode";
        arrowRightBt.GetComponent<BoxCollider2D>().enabled = false;
        arrowRightBt.GetComponent<SpriteRenderer>().color = new Color(47.0f / 255f, 47.0f / 255f, 47.0f / 255f);
        GameParams.controlType = GameParams.TILT;
        GameParams.SaveControlType();
        float time = Time.time;
        while (time + overTime > Time.time)
        {
            float x = Mathf.Lerp(0, -6.23f, (Time.time - time) / overTime);
            controlFrameObj.transform.localPosition = new Vector3(x, 0, 0);
            yield return null;
        }
        controlFrameObj.transform.localPosition = new Vector3(-6.23f, 0, 0);
        arrowLeftBt.GetComponent<BoxCollider2D>().enabled = true;
        arrowLeftBt.GetComponent<SpriteRenderer>().color = Color.white;

    }

    /// <summary>
    /// Moves the hand to the chosen label, then blinks the label off and on three times in 0.1 s
    /// steps, about 0.5 s in all, before acting. The start path shows the interstitial and loads
    /// the game scene; the rate path opens the store page.
    /// </summary>
    IEnumerator FlickBtSched(bool isStart)
    {
        if(isStart){
            hand.transform.localPosition = new Vector3(-1.5f,-1.13f,0);
            startText.SetActive(false);
            yield return new WaitForSeconds(0.1f);
            startText.SetActive(true);
            yield return new WaitForSeconds(0.1f);
            startText.SetActive(false);
            yield return new WaitForSeconds(0.1f);
            startText.SetActive(true);
            yield return new WaitForSeconds(0.1f);
            startText.SetActive(false);
            yield return new WaitForSeconds(0.1f);
            startText.SetActive(true);
            AdmobUtils.showInterstitial();
            Application.LoadLevel(GameParams.GAME_SCENE);

        }else{
            hand.transform.localPosition = new Vector3(-1.5f,-2.08f,0);
            rateText.SetActive(false);
            yield return new WaitForSeconds(0.1f);
            rateText.SetActive(true);
            yield return new WaitForSeconds(0.1f);
            rateText.SetActive(false);
            yield return new WaitForSeconds(0.1f);
            rateText.SetActive(true);
            yield return new WaitForSeconds(0.1f);
            rateText.SetActive(false);
            yield return new WaitForSeconds(0.1f);
            rateText.SetActive(true);
            Application.OpenURL("market://details?id=com.telletor.roadracing");
        }
    }

    /// <summary>
    /// Moves rather than fades. It resets go to origin, holds it there for 2 s, slides it to target
    /// over overTime, then deactivates it. For a toast that means 2 s on screen plus a 0.3 s slide
    /// out to x = 7.21.
    /// </summary>
    IEnumerator FadeOut(GameObject go, float overTime, Vector3 origin, Vector3 target)
    {
        go.transform.localPosition = origin;
        yield return new WaitForSeconds(2f);
        float time = Time.time;
        while (Time.time < time + overTime)
        {
            Vector3 pos = Vector3.Lerp(origin, target, (Time.time - time) / overTime);
            go.transform.localPosition = pos;
            yield return null;
        }
        // Snap to target, because the loop ends before the lerp reaches 1.
        go.transform.localPosition = target;
        go.SetActive(false);
    }

    void UpdateSoundBt()
    {
        Sprite sp = GameParams.sound ? soundOn : soundOff;
        soundBt.GetComponent<SpriteRenderer>().sprite = sp;
    }

    /// <summary>
    /// Redraws every control-mode widget from GameParams.controlType with no animation. TOUCH puts
    /// the frame at x = 0 and enables only the right arrow; any other value is treated as tilt,
    /// with the frame at x = -6.23 and only the left arrow enabled. The active mode button is
    /// tinted (0, 1, 160/255), the other white, and the disabled arrow is greyed to 47/255.
    /// </summary>
    void UpdateControlTypeBt()
    {
        if (GameParams.controlType == GameParams.TOUCH)
        {
            controlModeText.GetComponent<TextMesh>().text = "Touch Mode";
            controlFrameObj.transform.localPosition = new Vector3(0, 0, 0);
            arrowRightBt.GetComponent<BoxCollider2D>().enabled = true;
            arrowRightBt.GetComponent<SpriteRenderer>().color = Color.white;
            arrowLeftBt.GetComponent<BoxCollider2D>().enabled = false;
            arrowLeftBt.GetComponent<SpriteRenderer>().color = new Color(47.0f / 255f, 47.0f / 255f, 47.0f / 255f);
            tiltBt.GetComponent<SpriteRenderer>().color = Color.white;
            touchBt.GetComponent<SpriteRenderer>().color = new Color(0, 1, 160.0f / 255f);
        }
        else
        {
            controlModeText.GetComponent<TextMesh>().text = "Tilt Mode";
            controlFrameObj.transform.localPosition = new Vector3(-6.23f, 0, 0);
            arrowRightBt.GetComponent<BoxCollider2D>().enabled = false;
            arrowRightBt.GetComponent<SpriteRenderer>().color = new Color(47.0f / 255f, 47.0f / 255f, 47.0f / 255f);
            arrowLeftBt.GetComponent<BoxCollider2D>().enabled = true;
            arrowLeftBt.GetComponent<SpriteRenderer>().color = Color.white;
            touchBt.GetComponent<SpriteRenderer>().color = Color.white;
            tiltBt.GetComponent<SpriteRenderer>().color = new Color(0, 1, 160.0f / 255f);
        }
    }

    /// <summary>
    /// Keeps the reward layer and the add-coin button mutually exclusive: when one is shown, the
    /// other is hidden.
    /// </summary>
    void SetActiveRewardLayer(bool b)
    {
        rewardLayer.SetActive(b);
        addCoinBt.SetActive(!b);
    }

    void UpdateTotalCoin()
    {
        // Shows the coin count as plain text with no formatting.
        totalCoinText.GetComponent<TextMesh>().text = "" + GameParams.coin;
    }

    #region toast

    /// <summary>
    /// Failure toast: the text and border are tinted (1, 133/255, 133/255), then the notice slides
    /// away after 2 s.
    /// </summary>
    void ToastFailed(string message)
    {
        noticeText.GetComponent<TextMesh>().text = message;
        noticeText.GetComponent<TextMesh>().color = new Color(1f, 133f / 255f, 133f / 255f);
        noticeBorder.GetComponent<SpriteRenderer>().color = new Color(1f, 133f / 255f, 133f / 255f);
        noticeObj.SetActive(true);
        StartCoroutine(FadeOut(noticeObj, 0.3f, Vector3.zero, new Vector3(7.21f, 0, 0)));
    }

    /// <summary>
    /// Success toast: the same as ToastFailed but tinted (51/255, 1, 235/255).
    /// </summary>
    void ToastSuccess(string message)
    {
        noticeText.GetComponent<TextMesh>().text = message;
        noticeText.GetComponent<TextMesh>().color = new Color(51.0f / 255f, 1, 235.0f / 255f);
        noticeBorder.GetComponent<SpriteRenderer>().color = new Color(51.0f / 255f, 1, 235.0f / 255f);
        noticeObj.SetActive(true);
        StartCoroutine(FadeOut(noticeObj, 0.3f, Vector3.zero, new Vector3(7.21f, 0, 0)));
    }

    #endregion

    #region FBShare

    void CallFBInit()
    {
        // Invite-path init. OnInitComplete goes on to CallFBLogin whether or not the user was
        // already logged in.
        FB.Init(OnInitComplete, OnHideUnity);
    }

    void OnInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        CallFBLogin();
    }

    /// <summary>
    /// The SDK calls this when its UI covers or uncovers the game. While the game is hidden, the
    /// seven main-menu colliders are disabled so presses cannot reach them. The arrows and dialog
    /// buttons are left as they are.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
        if (!isGameShown)
        {
            startBt.GetComponent<BoxCollider2D>().enabled = false;
            rateBt.GetComponent<BoxCollider2D>().enabled = false;
            tiltBt.GetComponent<BoxCollider2D>().enabled = false;
            touchBt.GetComponent<BoxCollider2D>().enabled = false;
            fbBt.GetComponent<BoxCollider2D>().enabled = false;
            soundBt.GetComponent<BoxCollider2D>().enabled = false;
            addCoinBt.GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            startBt.GetComponent<BoxCollider2D>().enabled = true;
            rateBt.GetComponent<BoxCollider2D>().enabled = true;
            tiltBt.GetComponent<BoxCollider2D>().enabled = true;
            touchBt.GetComponent<BoxCollider2D>().enabled = true;
            fbBt.GetComponent<BoxCollider2D>().enabled = true;
            soundBt.GetComponent<BoxCollider2D>().enabled = true;
            addCoinBt.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    // Facebook login
    void CallFBLogin()
    {
        // LoginCallback receives the result and continues to InviteFacebook on success.
        FB.Login("public_profile,email,user_friends", LoginCallback);
    }

    // Facebook login to publish
    void CallFBLoginForPublish()
    {
        FB.Login("publish_actions", LoginCallback);
    }

    /// <summary>
    /// Error and not-logged-in cases end in the same failure toast. On success, the result text is
    /// parsed as JSON, and its is_logged_in flag decides between InviteFacebook and a failure
    /// toast. If the text is empty or does not parse, no toast is shown.
    /// </summary>
    void LoginCallback(FBResult result)
    {
        Debug.Log(result.Text);
        if (result.Error != null)
        {
            ToastFailed("Facebook login failed!");
        }
        else if (!FB.IsLoggedIn)
        {
            ToastFailed("Facebook login failed!");
        }
        else
        {
            lastResponse = result.Text;
            SimpleJSON.JSONNode viewData = ProcessDataFromServer(result.Text);
            if (viewData != null)
            {
                bool isLoggedIn = viewData["is_logged_in"].AsBool;
                if (isLoggedIn)
                {
                    InviteFacebook();
                }else{
                    ToastFailed("Facebook login failed!");
                }
            }
        }
    }

    void CallFBLogout()
    {
        FB.Logout();
    }



    /// <summary>
    /// Asks for at most 15 recipients, filtered to app non-users and excluding ids already stored
    /// in GameParams.fbList, so friends already counted are not offered again. InviteCallback
    /// handles the outcome.
    /// </summary>
    void InviteFacebook()
    {
        FB.AppRequest(
            "Play game NES Road Fighter",//message
            null,//to
            new List<object>() { "app_non_users" },//filters
            GameParams.fbList.ToArray(),//exclude-ids
            15,//max recipients
            string.Empty,//Optional: additional data can be passed b/w players /game
            null,//title
            InviteCallback
            );
    }

    /// <summary>
    /// Rewards only recipients that are new. An error result, or a response with an error entry,
    /// shows a failure toast. A missing or empty "to" array is treated as a cancel. Otherwise the
    /// new ids are counted, paid for, merged into the capped exclude list, and everything is saved.
    /// </summary>
    void InviteCallback(FBResult result)
    {
        if (result.Error != null)
        {
            ToastFailed("Facebook invite failed!");
        }
        else
        {
            SimpleJSON.JSONNode viewData = ProcessDataFromServer(result.Text);

            if (viewData != null)
            {
                SimpleJSON.JSONNode error = viewData["error"];
                if (error != null)
                {
                    ToastFailed("Facebook invite failed!");
                }
                else
                {
                    SimpleJSON.JSONArray resultData = viewData["to"].AsArray;
                    if (resultData != null && resultData.Count > 0)
                    {
                        // Seeded with the stored ids, so only ids new to both the stored list and
                        // this response are counted. For example, stored {a, b} and response [b,
                        // c, c, d] give count 2 and added [a, b, c, d].
                        int count = 0;
                        List<string> added = new List<string>();
                        for (int i = 0; i < GameParams.fbList.Count; i++)
                        {
                            added.Add(GameParams.fbList[i]);
                        }

                        for (int i = 0; i < resultData.Count; i++)
                        {
                            // Trim so the same id with stray whitespace is not counted twice.
                            string id = resultData[i].Value.Trim();
                            if (!added.Contains(id))
                            {
                                count++;
                                added.Add(id);
                            }
                        }

                        if (count > 0)
                        {
                            // The payout is linear: 2 new friends earn 2 × COINS_PER_FRIEND coins.
                            int coins = count * GameParams.COINS_PER_FRIEND;
                            ToastSuccess("" + count + " new users invited. " + coins + " coins added!");
                            GameParams.coin += coins;
                            totalCoinText.GetComponent<TextMesh>().text = "" + GameParams.coin;

                            // Keep the newest EXCLUDE_SIZE_LIST ids in their order. With a limit
                            // of 3 and added [a, b, c, d, e], i = 1 writes e to slot 2, i = 2
                            // writes d to slot 1 and i = 3 writes c to slot 0, giving [c, d, e].
                            if (added.Count <= GameParams.EXCLUDE_SIZE_LIST)
                            {
                                GameParams.fbList.Clear();
                                GameParams.fbList.AddRange(added);
                            }
                            else
                            {
                                string[] newList = new string[GameParams.EXCLUDE_SIZE_LIST];
                                for (int i = 1; i <= GameParams.EXCLUDE_SIZE_LIST; i++)
                                {
                                    newList[GameParams.EXCLUDE_SIZE_LIST - i] = added[added.Count - i];
                                }
                                GameParams.fbList.Clear();
                                GameParams.fbList.AddRange(newList);
                            }

                            // The list, its expiry (now plus CACHED_TIME) and the coins are saved
                            // together, and only when coins were awarded.
                            GameParams.expire_at = System.DateTime.Now.Add(GameParams.CACHED_TIME);
                            GameParams.SaveFbList();
                            GameParams.SaveExpire();
                            GameParams.SaveCoin();
                        }
                        else
                        {
                            ToastFailed("Invited already! Try with others");
                        }
                    }
                    else
                    {
                        ToastFailed("Facebook invite cancelled!");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns null for null or empty text and for text that parses to null, so callers need only
    /// one null check.
    /// </summary>
    public SimpleJSON.JSONNode ProcessDataFromServer(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            Debug.Log(data);
            SimpleJSON.JSONNode json = SimpleJSON.JSONNode.Parse(data);
            Debug.Log(json);
            // if something bad happen json is null else it contain the parsed Json structure
            if (json != null)
            {
                return json;
            }
        }
        return null;
    }

    // /fb.share
    void CallFBShareInit()
    {
        // Share-path init. OnShareInitComplete goes on to CallFBShareLogin.
        FB.Init(OnShareInitComplete, OnHideUnity);
    }

    void OnShareInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        CallFBShareLogin();
    }


    // Facebook login
    void CallFBShareLogin()
    {
        FB.Login("public_profile,email,user_friends", LoginShareCallback);
    }

    // Facebook login to publish
    void CallFBShareLoginForPublish()
    {
        FB.Login("publish_actions", LoginShareCallback);
    }

    /// <summary>
    /// Unlike LoginCallback, this shows no toast. Failures only record lastResponse, and the feed
    /// is posted only when the parsed is_logged_in flag is true.
    /// </summary>
    void LoginShareCallback(FBResult result)
    {
        if (result.Error != null)
            lastResponse = "Error Response:\n" + result.Error;
        else if (!FB.IsLoggedIn)
        {
            lastResponse = result.Text;
        }
        else
        {
            lastResponse = result.Text;
            SimpleJSON.JSONNode viewData = ProcessDataFromServer(result.Text);
            if (viewData != null)
            {
                bool isLoggedIn = viewData["is_logged_in"].AsBool;
                if (isLoggedIn)
                {
                    CallFBShareFeed();
                }
            }
        }
    }

    // Share App
    void CallFBShareFeed()
    {
        // Stays null unless IncludeFeedProperties is set, in which case the FeedProperties
        // dictionary is passed as it is.
        Dictionary<string, string[]> feedProperties = null;
        if (IncludeFeedProperties)
        {
            feedProperties = FeedProperties;
        }

        FB.Feed(
            string.Empty,
            "https://play.google.com/store/apps/details?id=com.telletor.roadracing",
            "Classic Road Racing",
            "Classic Road Racing for Mobile!",
            "Play Classic Road Racing Free on Mobile now!",
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            feedProperties,
            null);
    }
    #endregion
    // /fb.share

    #region UnityAd

    void InitVideoAds(){

        // Only the Android id is read. Setup stops with a log if the id is empty, the platform is
        // unsupported, or ads are already initialized, so returning to this scene does not
        // initialize again.
        string gameId = androidGameId;

        if (string.IsNullOrEmpty(gameId)) {
            Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
            return;
        }

        if (!Advertisement.isSupported)
        {
            Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
            return;
        }

        if (Advertisement.isInitialized)
        {
            Debug.Log("Unity Ads is already initialized.");
            return;
        }

        Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.", gameId, enableTestMode ? "enabled" : "disabled"));
        Advertisement.Initialize(gameId, enableTestMode);
    }

    static readonly Color REWARD_ACTIVE_BT_COLOR = new Color(255f/255f,203f/255f,68/255f);
    static readonly Color REWARD_DEACTIVE_BT_COLOR = new Color(69/255f,69/255f,69/255f);
    /// <summary>
    /// Acts only while the reward layer is visible. When an ad is ready, the button and icon turn
    /// gold, the coin layer shows and the collider is on. Otherwise they turn grey, the waiting
    /// text shows and the collider is off, so the button cannot be pressed.
    /// </summary>
    void UpdateVideoRewardBt()
    {
        if(rewardLayer.activeSelf){
            
            if (Advertisement.IsReady())
            {
                rewardVideoBt.GetComponent<SpriteRenderer>().color = REWARD_ACTIVE_BT_COLOR;
                rewardVideoIcon.GetComponent<SpriteRenderer>().color = REWARD_ACTIVE_BT_COLOR;
                rewardCoinLayer.SetActive(true);
                rewardWaitingText.SetActive(false);
                rewardVideoBt.GetComponent<BoxCollider2D>().enabled = true;

            } else {
                rewardVideoBt.GetComponent<SpriteRenderer>().color = REWARD_DEACTIVE_BT_COLOR;
                rewardVideoIcon.GetComponent<SpriteRenderer>().color = REWARD_DEACTIVE_BT_COLOR;
                rewardCoinLayer.SetActive(false);
                rewardWaitingText.SetActive(true);
                rewardVideoBt.GetComponent<BoxCollider2D>().enabled = false;
            }
        }


    }

    /// <summary>
    /// The reward layer's objects. The three reward buttons are matched in Update like the menu
    /// buttons.
    /// </summary>
    public GameObject rewardLayer;
    public GameObject rewardVideoBt;
    public GameObject rewardFbInviteBt;
    public GameObject rewardCloseBt;
    public GameObject rewardVideoIcon;
    public GameObject rewardCoinLayer;
    public GameObject rewardWaitingText;
    /// <summary>
    /// Captured in Start and restored on each mouse-up, the same as the menu button positions.
    /// </summary>
    Vector3 rewardVideoPos;
    Vector3 rewardFbInvitePos;
    Vector3 rewardClosePos;
    

    void OnRewardVideoBtClick(){

        GameParams.PlaySound(btClick);
        // Called when the player taps the Watch button.
        var options = new ShowOptions { resultCallback = HandleShowResult };
        // A null placement shows the default placement, and HandleShowResult receives the outcome.
        Advertisement.Show(null, options);
    }

    void OnRewardFbInviteBtClick(){
        // Reuses the add-coin invite flow, which plays the click sound itself.
        OnAddCoinInviteClick();
    }

    void OnRewardCloseBtClick(){
        GameParams.PlaySound(btClick);
        SetActiveRewardLayer(false);

    }

    
    /// <summary>
    /// Only a finished view pays COINS_PER_VIDEO_ADS, updates the total and saves the coins.
    /// Skipped or failed views log and toast with no reward.
    /// </summary>
    private void HandleShowResult (ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                ToastSuccess("Video completed. "+GameParams.COINS_PER_VIDEO_ADS+" coins added!");
                GameParams.coin += GameParams.COINS_PER_VIDEO_ADS;
                totalCoinText.GetComponent<TextMesh>().text = "" + GameParams.coin;
                GameParams.SaveCoin();
                break;
            case ShowResult.Skipped:
                Debug.LogWarning ("Video was skipped.");
                ToastFailed("Video was skipped.");
                break;
            case ShowResult.Failed:
                Debug.LogError ("Video failed to show.");
                ToastFailed("Video failed to show.");
                break;
        }
    }
    #endregion

    #region Redirect

    /// <summary>
    /// While this dialog is active, Update ignores Escape and every button except redirectUpdateBt,
    /// and no method here hides it.
    /// </summary>
    public GameObject redirectDialog;
    public GameObject redirectUpdateBt;
    public GameObject redirectDesc;
    /// <summary>
    /// Public, so a value set in the Inspector replaces this default.
    /// </summary>
    public string GET_REDIRECT_URL = "http://bratavan.com:8081/f1carracing/redirect";
    string redirectUrl = string.Empty;

    void OnRedirectUpdateBtClick()
    {
        Application.OpenURL(redirectUrl);
    }

    void InitGetRedirect(){
        // A negative GameParams.redirectCode skips the request; zero or any positive value fetches
        // it asynchronously.
        if(GameParams.redirectCode < 0){
            return;
        }
        WWW www = new WWW(GET_REDIRECT_URL);
        StartCoroutine(RequestRedirectData(www));
    }

    IEnumerator RequestRedirectData(WWW www){
        yield return www;
        // check for errors
        if (www.error == null)
        {
            Debug.Log("WWW Ok!: " + www.data);
            if(!string.IsNullOrEmpty(www.data)){
                Debug.Log(www.data);
                SimpleJSON.JSONNode jsonNode = SimpleJSON.JSONNode.Parse(www.data);
                Debug.Log(jsonNode);
                if(jsonNode != null){
                    // The code is stored even when no dialog is shown, so it can affect the next
                    // InitGetRedirect check.
                    GameParams.redirectCode = jsonNode["code"].AsInt;
                    if(GameParams.redirectCode > 0 && jsonNode["url"].Value.StartsWith("market://")){
                        redirectUrl = jsonNode["url"].Value;
                        string desc = jsonNode["desc"].Value;
                        // TextMesh has no HTML line breaks, so <br> tags become newlines.
                        desc = desc.Replace("<br>","\n");
                        redirectDesc.GetComponent<TextMesh>().text = desc;
                        redirectDialog.SetActive(true);
                    }

                }else{
                    GameParams.redirectCode = 0;
                }
            }

        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }   
    }

    #endregion
}
