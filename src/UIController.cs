/*
 * Runs the in-level interface and turns player input into camera moves. Each frame Update checks
 * for pinch and double-click zoom, then sends input to one of two handlers. When not zoomed,
 * swipes and scroll-wheel gestures follow the four neighbours of the current camera position, and
 * the move buttons and keys jump to those neighbours. When zoomed, mouse and keyboard input pans
 * freely. Swipe and scroll share the start position, the move flags and pauseTouch, which keep
 * each gesture on one axis and stop it after one jump. LateUpdate eases the orthographic size
 * toward targetZoom and keeps the camera inside a 10.8-unit-tall frame around the current
 * position. The class also runs the help-button timer, counter fade, completion buttons, rating
 * prompt and scene changes to the menu and help scenes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.UI;
using RateBoxExample;
using PaperPlaneTools;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Awake stores this component in the static instance field, so other code reaches whichever
/// UIController woke last.
/// </summary>
public class UIController : MonoBehaviour {

    [Header("Cheats")]
    public bool enableCheatButton;

    [Header("Properties")]
    public VirtualInputModule virtualInputModule;
    public StandaloneInputModule standaloneInputModule;
    public Button leftButton;
    public Button rightButton;
    public Button downButton;
    public Button topButton;
    public Button closeButton;
    public Button completedButton;
    public RuntimeAnimatorController normalButtonAnimator;
    public RuntimeAnimatorController activeButtonAnimator;
    public GameObject promoPanel;
    public GameObject controls;
    public CanvasGroup counter;
    public Text counterLabel;
    public Image counterIcon;
    public Button helpButton;
    public Button cheatButton;
    public GameObject doubleClickHelp;
    public float targetZoom;
    /// <summary>
    /// Seconds the help timer must run before Update calls ShowHelp.
    /// </summary>
    private float helpDuration = 30;
    public GameObject appleTVControllerLeft;
    public GameObject appleTVControllerRight;

    public HiddenObjectType tutorialLevel;
    public GameObject appleTVMenuHelp;

    public float orthoZoomSpeed = 0.01f;
    public bool pinchZoomAvailable = true;
    public float keyboardDragSpeed = 1f;
    public Vector3 cameraTarget;

    private Vector3 initialPosition;
    private Vector2 initialCameraPosition;
    private Vector3 mousePosition;
    private float helpCounter;
    private bool helpCounterActive;

    /// <summary>
    /// Height in world units of the frame around each camera position that the camera may not
    /// leave; screenX is derived from it by aspect, e.g. 16:9 gives 10.8 × 1.778 ≈ 19.2.
    /// </summary>
    private float screenY = 10.8f;
    /// <summary>
    /// Direction flags are set once a swipe or scroll picks its axis, and only for directions whose
    /// move button is active; both End methods clear them.
    /// </summary>
    private bool moveUp;
    private bool moveDown;
    private bool moveRight;
    private bool moveLeft;
    /// <summary>
    /// Becomes true once a gesture has already jumped to a neighbour, so the rest of that gesture
    /// moves nothing and the End method does not snap back.
    /// </summary>
    private bool pauseTouch;
    /// <summary>
    /// Orthographic size read in Start; the zoomed state uses half of it, and pinch toggles zoom at
    /// three quarters of it.
    /// </summary>
    private float defaultCameraSize;
        public static UIController instance;
        public bool dragging;
        private bool swiping;
    private bool directionDecided;
        /// <summary>
        /// Cleared at the start of each Update and set only when the frame is unzoomed and not a
        /// double click, so OnGUI handles scroll events only in that case.
        /// </summary>
        private bool updateMouseScroll;
        private bool mouseScrollStarted;
        private bool mouseScrollDirectionDecided;
        private Vector2 mouseScrollDelta;
        /// <summary>
        /// Seconds since the last scroll event; OnGUI resets it, and Update ends the scroll gesture
        /// once it passes 0.1.
        /// </summary>
        private float mouseScrollCounter;
        /// <summary>
        /// Axis reading saved when a touch begins, ends or is cancelled; it is the reference point
        /// for tvOS clicks.
        /// </summary>
        private Vector2 virtualTouchDelta;

    /// <summary>
    /// Time since the last press, which DetectDoubleClick uses to spot two presses under 0.2 s
    /// apart.
    /// </summary>
    public float doubleClickCounter;
        public bool zoomed;

        /// <summary>
        /// Clamp bounds are computed in ToggleZoom and LateUpdate, and reused by UpdateDragging.
        /// </summary>
        private float screenX;
        private float minX;
        private float maxX;
        private float minY;
        private float maxY;
        private float vertExtent;
        private float horzExtent;

    public AnimationCurve foundAnimationCurve;

    public AudioClip audioBackToMenuCompleted;
    public AudioClip audioBackToMenuUncompleted;

    void Awake () {

        instance = this;
        // Start overwrites this with the camera's real size.
        targetZoom = 5.4f;
        // Controls stay hidden in the "menu" scene; the double-click help and DetectDoubleClick
        // check the same scene name.
        controls.SetActive(SceneManager.GetActiveScene().name != "menu");
        appleTVControllerRight.SetActive(false);
        appleTVControllerLeft.SetActive(false);
        // Passing true keeps the first-time highlight, because it skips the animator reset and the
        // save of cameraWasNotChanged.
        UpdateMoveButtons(true);
        promoPanel.SetActive(false);

        //start help logic
        if (SaveManager.data.helpSystem.helpNotCompleted) {
            ShowCounterAndHelp();
            ShowHelp();
            SaveManager.data.helpSystem.helpNotCompleted = false;
        }
        else {
            HideCounterAndHelp();
        }

        //end help logic
        cheatButton.gameObject.SetActive(enableCheatButton);
        // While the double-click help is visible, DetectDoubleClick always returns false, so zoom
        // stays off until CloseDoubleClickHelp hides it.
        doubleClickHelp.gameObject.SetActive(false);
        doubleClickHelp.gameObject.SetActive(!SaveManager.data.doubleClickHelpUsed && SceneManager.GetActiveScene().name != "menu");
        virtualInputModule.enabled = false;
        standaloneInputModule.enabled = true;
        appleTVMenuHelp.SetActive(false);

        // Until the player first changes camera, the move buttons use the active animator;
        // UpdateMoveButtons switches them back on the first real move.
        if (SaveManager.data.cameraWasNotChanged) {
            if (SceneManager.GetActiveScene().name != "menu") {
                leftButton.animator.runtimeAnimatorController = activeButtonAnimator;
                rightButton.animator.runtimeAnimatorController = activeButtonAnimator;
                topButton.animator.runtimeAnimatorController = activeButtonAnimator;
                downButton.animator.runtimeAnimatorController = activeButtonAnimator;
            }
        }

        // The completed button appears only through SceneCompleted; a web demo also hides the
        // close button, so OpenMenu plays the completed clip there.
        completedButton.gameObject.SetActive(false);
        if (QuestController.Instance.webGlDemo) {
            closeButton.gameObject.SetActive(false);
            completedButton.gameObject.SetActive(false);
        }
    }

    void Start () {
        // Takes the size set in the scene as the base for the zoom levels, replacing the 5.4 set
        // in Awake.
        defaultCameraSize = targetZoom = ProCamera2D.Instance.GameCamera.orthographicSize;
    }

    /// <summary>
    /// Sends the camera back to the current index; it runs after a swipe or scroll that did not
    /// reach the 3-unit jump threshold.
    /// </summary>
    void MoveCameraBack () {
        GameController.Instance.MoveCamera(GameController.Instance.cameraIndex, true);
    }

    public void MoveCameraLeft () {
        // IndexOf turns the neighbour reference back into a list index for GameController. The
        // buttons and keys that call this are enabled only when that neighbour is non-null.
        GameController.Instance.MoveCamera(CameraPositions.Instance.cameraPositions.IndexOf(CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].positionLeft), false);
        UpdateMoveButtons();
    }

    public void MoveCameraRight () {
        GameController.Instance.MoveCamera(CameraPositions.Instance.cameraPositions.IndexOf(CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].positionRight), false);
        UpdateMoveButtons();
    }

    public void MoveCameraTop () {
        GameController.Instance.MoveCamera(CameraPositions.Instance.cameraPositions.IndexOf(CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].positionTop), false);
        UpdateMoveButtons();
    }

    public void MoveCameraDown () {
        GameController.Instance.MoveCamera(CameraPositions.Instance.cameraPositions.IndexOf(CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].positionDown), false);
        UpdateMoveButtons();
    }

    /// <summary>
    /// Hides all four buttons, then shows only those whose neighbour exists at the new index.
    /// KeyboardControl, the swipe and scroll direction choice and the tvOS input all check
    /// activeSelf, so this method also decides which directions they allow.
    /// </summary>
    public void UpdateMoveButtons (bool ignoreCameraWasNotChanged = false)
    {
        leftButton.gameObject.SetActive(false);
        rightButton.gameObject.SetActive(false);
        topButton.gameObject.SetActive(false);
        downButton.gameObject.SetActive(false);

        // The first real move turns off the first-time highlight and saves this right away; calls
        // with true leave both untouched.
        if (SaveManager.data.cameraWasNotChanged && !ignoreCameraWasNotChanged) {
            leftButton.animator.runtimeAnimatorController = normalButtonAnimator;
            rightButton.animator.runtimeAnimatorController = normalButtonAnimator;
            topButton.animator.runtimeAnimatorController = normalButtonAnimator;
            downButton.animator.runtimeAnimatorController = normalButtonAnimator;

            SaveManager.data.cameraWasNotChanged = false;
            SaveManager.Save();
        }

        // While zoomed all four buttons stay hidden, so zoomed arrow keys pan in UpdateDragging
        // instead of jumping.
        if (zoomed) {
            return;
        }

        if (CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].positionLeft != null) {
            leftButton.gameObject.SetActive(true);
        }
        if (CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].positionRight != null) {
            rightButton.gameObject.SetActive(true);
        }
        if (CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].positionTop != null) {
            topButton.gameObject.SetActive(true);
        }
        if (CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].positionDown != null) {
            downButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// SceneCompleted hides the close button, so an active close button means the scene is not
    /// finished and the "uncompleted" clip plays.
    /// </summary>
    public void OpenMenu () {
        if (closeButton.gameObject.activeSelf)
            MenuController.PlayClip(audioBackToMenuUncompleted);
        else MenuController.PlayClip(audioBackToMenuCompleted);

        Quest quest = QuestController.Instance.GetQuest(GameController.Instance.GetActiveQuestAssigner().type);

        // The quest is looked up through the active quest assigner's type; the achievement is
        // reported only when the quest is done and its ID is not "NONE".
        if (quest.completed && quest.type.achievementID != "NONE") {
            AchievementManager.ReportAchievement(quest.type.achievementID);
        }

        // The rating prompt is offered only after either map has been completed.
        if (SaveManager.data.gameCompleted || SaveManager.data.gameCompletedMap2) {
            ShowRate();       
        }


        AutoFade.LoadLevel("menu", 0.3f, 0.3f, Color.black);
    }

    /// <summary>
    /// Order matters here: pinch can toggle zoom before the double-click check, and the zoom state
    /// then picks the swipe or drag handler for this frame.
    /// </summary>
    void Update () {
        updateMouseScroll = false;

        UpdatePinchToZoom();

        if (DetectDoubleClick()) {
            ToggleZoom();
        }
        else {
            if (!zoomed) {
                // With two or more touches the frame belongs to the pinch, so swiping and dragging
                // are skipped.
                if (Input.touchCount < 2)
                    UpdateSwiping();

                updateMouseScroll = true;
            }
            else {
                if (Input.touchCount < 2)
                    UpdateDragging();
            }
        }

        if (helpCounterActive) {
            helpCounter += Time.deltaTime;
            if (helpCounter > helpDuration) {
                helpCounterActive = false;
                ShowHelp();
            }
        }

        // Scroll input has no end event, so a 0.1 s gap after the last scroll event ends the
        // gesture.
        mouseScrollCounter += Time.deltaTime;
        if (mouseScrollCounter > 0.1f && mouseScrollStarted)
            EndMouseScrolling();

        KeyboardControl();

        if (Input.GetKeyDown(KeyCode.Escape))
            OpenMenu();

    }

    void LateUpdate () {
        // Moves 40% of the remaining gap each frame, e.g. from 5.4 toward 2.7: 4.32, 3.67, 3.29
        // and so on. Once within 0.001 it returns early, so this clamp runs only while the zoom is
        // changing.
        ProCamera2D.Instance.GameCamera.orthographicSize = Mathf.Lerp(ProCamera2D.Instance.GameCamera.orthographicSize, targetZoom, 0.4f);
        if (Mathf.Abs(ProCamera2D.Instance.GameCamera.orthographicSize - targetZoom) < 0.001f)
            return;

        screenX = screenY * ProCamera2D.Instance.GameCamera.aspect;
        vertExtent = ProCamera2D.Instance.GameCamera.orthographicSize;
        // When the camera aspect matches Screen.width/height and the size is 5.4, horzExtent = 5.4
        // × aspect = screenX/2, so minX = maxX and the camera is pinned to the position. At 2.7 it
        // can move ±2.7 × aspect sideways and ±2.7 vertically.
        horzExtent = vertExtent * Screen.width / Screen.height;

        minX = CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].transform.position.x + horzExtent - screenX / 2;
        maxX = CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].transform.position.x + screenX / 2 - horzExtent;
        minY = CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].transform.position.y + vertExtent - screenY / 2;
        maxY = CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].transform.position.y + screenY / 2 - vertExtent;
        Vector2 clampedPosition = ProCamera2D.Instance.transform.position;
        clampedPosition.x = Mathf.Clamp(clampedPosition.x, minX, maxX);
        clampedPosition.y = Mathf.Clamp(clampedPosition.y, minY, maxY);

        ProCamera2D.Instance.MoveCameraInstantlyToPosition(clampedPosition);
    }

    /// <summary>
    /// Gets closer fingers as a positive deltaMagnitudeDiff, which raises the size and zooms out;
    /// it keeps targetZoom between half and all of defaultCameraSize.
    /// </summary>
    void UpdatePinchToZoom () {
        if (pinchZoomAvailable && Input.touchCount == 2) {
            // Store both touches
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
            targetZoom += deltaMagnitudeDiff * orthoZoomSpeed;
            targetZoom = Mathf.Clamp(targetZoom, defaultCameraSize * 0.5f, defaultCameraSize);

            // With a default size of 5.4 the threshold is 4.05. Crossing it in the direction away
            // from the current state toggles zoom once, and pinch stays off until fewer than two
            // fingers touch.
            if ((zoomed && targetZoom > defaultCameraSize * 0.75f) || (!zoomed && targetZoom < defaultCameraSize * 0.75f)) {
                pinchZoomAvailable = false;
                ToggleZoom();
            }
        }
        else if (!pinchZoomAvailable && Input.touchCount < 2)
            pinchZoomAvailable = true;

        // Outside a pinch the target snaps back to the size for the current zoom state, so a pinch
        // released before the threshold springs back.
        if (Input.touchCount < 2) {
            if (zoomed)
                targetZoom = defaultCameraSize * 0.5f;
            else if (!zoomed)
                targetZoom = defaultCameraSize;
        }
    }

    /// <summary>
    /// Treats a remote click as a directional press only when the touch has barely moved since it
    /// began (under 0.3 in axis space). The axis must then point clearly one way, beyond 0.8 on one
    /// axis and under 0.5 on the other, with the matching button visible. For example, (-0.9, 0.1)
    /// moves the camera left.
    /// </summary>
    void UpdateTVOSInput () {
        //since it is tvOS, assume that touch starting equals clear focus
        if (Input.touches.Length > 0) {
            if (Input.touches[0].phase == TouchPhase.Began || Input.touches[0].phase == TouchPhase.Canceled || Input.touches[0].phase == TouchPhase.Ended) {
                virtualTouchDelta = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
            }
        }

        if (Input.GetButtonDown("VirtualMouseClick")) {
            if ((new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) - virtualTouchDelta).magnitude < 0.3f) {
                if (Input.GetAxis("Horizontal") < -0.8f && Mathf.Abs(Input.GetAxis("Vertical")) < 0.5f && leftButton.gameObject.activeSelf) {
                    MoveCameraLeft();
                }
                else if (Input.GetAxis("Horizontal") > 0.8f && Mathf.Abs(Input.GetAxis("Vertical")) < 0.5f && rightButton.gameObject.activeSelf) {
                    MoveCameraRight();
                }
                else if (Input.GetAxis("Vertical") > 0.8f && Mathf.Abs(Input.GetAxis("Horizontal")) < 0.5f && topButton.gameObject.activeSelf) {
                    MoveCameraTop();
                }
                else if (Input.GetAxis("Vertical") < -0.8f && Mathf.Abs(Input.GetAxis("Horizontal")) < 0.5f && downButton.gameObject.activeSelf) {
                    MoveCameraDown();
                }
            }
        }

        if (Input.GetButtonDown("Pause")) {
            OpenMenu();
        }
    }

    /// <summary>
    /// Sets the rating box's title, message and button labels from localized strings before showing
    /// it.
    /// </summary>
    void ShowRate () {
        RateBoxTextSettings textSettings = new RateBoxTextSettings();
        textSettings.Title = I2.Loc.ScriptLocalization.LIKE_GAME;
        textSettings.Message = I2.Loc.ScriptLocalization.PLEASE_RATE;
        textSettings.RateButtonTitle = I2.Loc.ScriptLocalization.RATE;
        textSettings.PostponeButtonTitle = I2.Loc.ScriptLocalization.LATER;
        textSettings.RejectButtonTitle = I2.Loc.ScriptLocalization.CANCEL;

        RateBox.Instance.DefaultTextSettings = textSettings;

        RateBox.Instance.Show();
    }

    /// <summary>
    /// Each key works only while its button is visible, so keys follow the same neighbour rules as
    /// the buttons.
    /// </summary>
    void KeyboardControl () {
        if (leftButton.gameObject.activeSelf) {
            if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow)) {
                MoveCameraLeft();
            }
        }

        if (rightButton.gameObject.activeSelf) {
            if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow)) {
                MoveCameraRight();
            }
        }

        if (topButton.gameObject.activeSelf) {
            if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow)) {
                MoveCameraTop();
            }
        }

        if (downButton.gameObject.activeSelf) {
            if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow)) {
                MoveCameraDown();
            }
        }
    }

    /// <summary>
    /// The counter grows every frame. A press under 0.2 s after the previous press counts as a
    /// double click and sets the counter to 0.2, so a third quick press starts a new pair instead.
    /// For example, presses at 0 and 0.15 s give true, and a press at 0.25 s only resets the
    /// counter.
    /// </summary>
    bool DetectDoubleClick () {
        if (doubleClickHelp.activeInHierarchy || SceneManager.GetActiveScene().name == "menu")
            return false;

        doubleClickCounter += Time.deltaTime;
        if (Input.GetMouseButtonDown(0)) {
            if (doubleClickCounter < 0.2f) {
                doubleClickCounter = 0.2f;
                return true;
            } else
                doubleClickCounter = 0;
        }

        return false;
    }

    /// <summary>
    /// Zooming in is refused while the camera is more than 0.1 units from its position, for example
    /// during a move between positions. Zooming out is always allowed.
    /// </summary>
    public void ToggleZoom () {
        if (!zoomed && Vector2.Distance(CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].transform.position, ProCamera2D.Instance.transform.position) > 0.1f)
            return;

        zoomed = !zoomed;
        // Runs after the flip, so zooming in hides the move buttons and zooming out shows them
        // again.
        UpdateMoveButtons(true);

        if (zoomed) {
            // Clearing the targets stops ProCamera2D from following the position, so dragging can
            // move the camera freely.
            ProCamera2D.Instance.CameraTargets.Clear();
            targetZoom = defaultCameraSize * 0.5f;

            screenX = screenY * ProCamera2D.Instance.GameCamera.aspect;
            // Bounds are built from the target size, not the current animated size, so
            // UpdateDragging clamps correctly from the first zoomed frame.
            vertExtent = targetZoom;
            horzExtent = vertExtent * Screen.width / Screen.height;

            minX = CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].transform.position.x + horzExtent - screenX / 2;
            maxX = CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].transform.position.x + screenX / 2 - horzExtent;
            minY = CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].transform.position.y + vertExtent - screenY / 2;
            maxY = CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].transform.position.y + screenY / 2 - vertExtent;

            //init camera
            if (Input.touchCount == 0) {
                //start dragging
                initialPosition = Input.mousePosition;
                // ScreenToWorldPoint needs a depth; for an orthographic camera x and y do not
                // depend on it.
                initialPosition.z = 10;
                initialPosition = ProCamera2D.Instance.GameCamera.ScreenToWorldPoint(initialPosition);

                //clamp camera
                Vector3 clampedPosition = initialPosition;

                clampedPosition.x = Mathf.Clamp(clampedPosition.x, minX, maxX);
                clampedPosition.y = Mathf.Clamp(clampedPosition.y, minY, maxY);

                ProCamera2D.Instance.MoveCameraInstantlyToPosition(clampedPosition);
            }
        }
        else {
            //detach camera and move it back to level
            ProCamera2D.Instance.CameraTargets.Clear();
            // Making the current position the only target lets the camera ease back to it while
            // LateUpdate lerps the size back to default.
            ProCamera2D.Instance.AddCameraTarget(CameraPositions.Instance.cameraPositions[GameController.Instance.cameraIndex].transform, 1f, 1f, 0f, Vector2.zero);

            targetZoom = defaultCameraSize;
        }
    }

    /// <summary>
    /// Held direction keys pan at keyboardDragSpeed world units per second, clamped every frame.
    /// Diagonals add up, so W+D moves at about 1.41 × speed.
    /// </summary>
    void UpdateDragging () {
        Vector2 keyboardDirection = Vector2.zero;
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            keyboardDirection.x += -1;
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            keyboardDirection.x += 1;
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
            keyboardDirection.y += 1;
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
            keyboardDirection.y += -1;
        Vector2 keyboardMove = (Vector2)ProCamera2D.Instance.transform.position + keyboardDirection * keyboardDragSpeed * Time.deltaTime;
        keyboardMove.x = Mathf.Clamp(keyboardMove.x, minX, maxX);
        keyboardMove.y = Mathf.Clamp(keyboardMove.y, minY, maxY);
        ProCamera2D.Instance.MoveCameraInstantlyToPosition(keyboardMove);
        // On press it stores the world point under the pointer; touch 0 is used when present,
        // otherwise the mouse position.
        if (Input.GetMouseButtonDown(0) && !dragging) {
            //start dragging
            initialPosition = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
            initialPosition.z = 10;
            initialPosition = ProCamera2D.Instance.GameCamera.ScreenToWorldPoint(initialPosition);

            initialCameraPosition = ProCamera2D.Instance.transform.position;
            dragging = true;
        }
        else if (Input.GetMouseButton(0) && dragging) {
            mousePosition = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
            mousePosition.z = 10;
            mousePosition = ProCamera2D.Instance.GameCamera.ScreenToWorldPoint(mousePosition);

            // The camera moves by the gap between the grabbed point and the point now under the
            // pointer. That point is recomputed against the moved camera, so the grabbed spot
            // stays under the finger and a still pointer gives a zero gap.
            Vector2 clampedPosition = (Vector2)(ProCamera2D.Instance.transform.position + (initialPosition - mousePosition));

            clampedPosition.x = Mathf.Clamp(clampedPosition.x, minX, maxX);
            clampedPosition.y = Mathf.Clamp(clampedPosition.y, minY, maxY);

            ProCamera2D.Instance.MoveCameraInstantlyToPosition(clampedPosition);
        }
        else if (Input.GetMouseButtonUp(0) && dragging) {
            dragging = false;
        }
    }

    /// <summary>
    /// A swipe ends on release, and also on any frame where a swipe is flagged but the button is
    /// not held.
    /// </summary>
    void UpdateSwiping () {
        if (Input.GetMouseButtonDown(0)) {
            StartSwiping();
        }
        else if (Input.GetMouseButton(0) && swiping) {
            UpdateSwipingDragging();
        }
        else if (Input.GetMouseButtonUp(0) || swiping) {
            EndSwiping();
        }
    }

    void OnGUI () {
        if (!updateMouseScroll)
            return;

        Event e = Event.current;
        if (e.type == EventType.ScrollWheel) {
            // The first scroll event only starts the gesture and its delta is dropped; later
            // events move the camera, and each one resets the end timer.
            if (!mouseScrollStarted) {
                StartMouseScrolling();
                mouseScrollCounter = 0;
            }
            else {
                UpdateMouseScrolling(e);
                mouseScrollCounter = 0;
            }
        }
    }

    void StartMouseScrolling () {
        mouseScrollStarted = true;

        // Clears camera targets so the scroll can move the camera directly, and stores the start
        // position for the 3-unit jump test.
        ProCamera2D.Instance.CameraTargets.Clear();
        initialCameraPosition = ProCamera2D.Instance.transform.position;

        mouseScrollDirectionDecided = false;
        mouseScrollDelta = Vector2.zero;
    }

    void UpdateMouseScrolling (Event ev) {
        mouseScrollDelta += ev.delta;

        // Deltas build up until their length passes 5, then the larger component locks the axis.
        // Only directions with visible buttons are enabled, so a scroll on a blocked axis never
        // moves the camera.
        if (mouseScrollDelta.magnitude > 5 && !mouseScrollDirectionDecided) {
            mouseScrollDirectionDecided = true;
            if (Mathf.Abs(mouseScrollDelta.x) > Mathf.Abs(mouseScrollDelta.y)) {
                moveRight = rightButton.gameObject.activeSelf;
                moveLeft = leftButton.gameObject.activeSelf;
            } else {
                moveUp = topButton.gameObject.activeSelf;
                moveDown = downButton.gameObject.activeSelf;
            }
        }

        if (mouseScrollDirectionDecided && !pauseTouch) {
            // Each event moves the camera by a fifth of its delta, and only in an enabled
            // direction.
            Vector2 mouseDelta = ev.delta * 0.2f;

            if (moveRight || moveLeft) {
                float horiz = ProCamera2D.Instance.transform.position.x + mouseDelta.x;
                if ((horiz > ProCamera2D.Instance.transform.position.x && moveRight) ||
                    (horiz < ProCamera2D.Instance.transform.position.x && moveLeft))
                    ProCamera2D.Instance.MoveCameraInstantlyToPosition(ProCamera2D.Instance.transform.position + new Vector3(mouseDelta.x, 0, 0));
            }
            if (moveUp || moveDown) {
                float vert = ProCamera2D.Instance.transform.position.y + mouseDelta.y;
                if ((vert > ProCamera2D.Instance.transform.position.y && moveUp) ||
                    (vert < ProCamera2D.Instance.transform.position.y && moveDown))
                    ProCamera2D.Instance.MoveCameraInstantlyToPosition(ProCamera2D.Instance.transform.position + new Vector3(0, mouseDelta.y, 0));
            }

            //pause touch
            if (!pauseTouch) {
                // Moving more than 3 units from the start jumps to that neighbour, and pauseTouch
                // stops the rest of the gesture. A start y 3.5 above the current y means the
                // camera went down, so MoveCameraDown runs.
                if (Mathf.Abs(initialCameraPosition.y - ProCamera2D.Instance.transform.position.y) > 3) {
                    if (initialCameraPosition.y - ProCamera2D.Instance.transform.position.y > 3)
                        MoveCameraDown();
                    else
                        MoveCameraTop();
                    pauseTouch = true;
                }

                if (Mathf.Abs(initialCameraPosition.x - ProCamera2D.Instance.transform.position.x) > 3) {
                    if (initialCameraPosition.x - ProCamera2D.Instance.transform.position.x > 0)
                        MoveCameraLeft();
                    else
                        MoveCameraRight();
                    pauseTouch = true;
                }
            }
        }
    }

    void EndMouseScrolling () {
        mouseScrollStarted = false;

        // A gesture that never jumped returns the camera to the current position.
        if (!pauseTouch)
            MoveCameraBack();

        moveLeft = moveRight = moveDown = moveUp = false;
        // Resets the shared gesture state so the next swipe or scroll starts clean.
        pauseTouch = false;
    }

    void StartSwiping () {
        swiping = true;

        ProCamera2D.Instance.CameraTargets.Clear();
        // Stores the world point under the cursor at press, plus the camera position, as
        // references for the axis lock and the 3-unit jump threshold.
        initialPosition = Input.mousePosition;
        initialPosition.z = 10;
        initialPosition = ProCamera2D.Instance.GameCamera.ScreenToWorldPoint(initialPosition);
        initialCameraPosition = ProCamera2D.Instance.transform.position;

        directionDecided = false;
    }

    void UpdateSwipingDragging () {
        mousePosition = Input.mousePosition;
        mousePosition.z = 10;
        mousePosition = ProCamera2D.Instance.GameCamera.ScreenToWorldPoint(mousePosition);

        // Axis locking waits until the pointer has moved 0.2 world units, so a tap never picks a
        // direction.
        if (Vector2.Distance(initialPosition, mousePosition) > 0.2f && !directionDecided) {
            directionDecided = true;
            if (Mathf.Abs(initialPosition.x - mousePosition.x) > Mathf.Abs(initialPosition.y - mousePosition.y)) {
                moveRight = rightButton.gameObject.activeSelf;
                moveLeft = leftButton.gameObject.activeSelf;
            } else {
                moveUp = topButton.gameObject.activeSelf;
                moveDown = downButton.gameObject.activeSelf;
            }
        }
        if (directionDecided) {
            if (moveRight || moveLeft) {
                // As in dragging, the offset is measured against the camera after its last move,
                // so the content follows the pointer instead of speeding up.
                float horiz = ProCamera2D.Instance.transform.position.x + (initialPosition.x - mousePosition.x);
                if ((horiz > ProCamera2D.Instance.transform.position.x && moveRight) ||
                    (horiz < ProCamera2D.Instance.transform.position.x && moveLeft))
                    ProCamera2D.Instance.MoveCameraInstantlyToPosition(ProCamera2D.Instance.transform.position + new Vector3(initialPosition.x - mousePosition.x, 0, 0));
            }
            if (moveUp || moveDown) {
                float vert = ProCamera2D.Instance.transform.position.y + (initialPosition.y - mousePosition.y);
                if ((vert > ProCamera2D.Instance.transform.position.y && moveUp) ||
                    (vert < ProCamera2D.Instance.transform.position.y && moveDown))
                    ProCamera2D.Instance.MoveCameraInstantlyToPosition(ProCamera2D.Instance.transform.position + new Vector3(0, initialPosition.y - mousePosition.y, 0));
            }

            //pause touch
            if (!pauseTouch) {
                // Same 3-unit jump rule as scrolling, measured from the camera position stored in
                // StartSwiping.
                if (Mathf.Abs(initialCameraPosition.y - ProCamera2D.Instance.transform.position.y) > 3) {
                    if (initialCameraPosition.y - ProCamera2D.Instance.transform.position.y > 3)
                        MoveCameraDown();
                    else
                        MoveCameraTop();
                    pauseTouch = true;
                }

                if (Mathf.Abs(initialCameraPosition.x - ProCamera2D.Instance.transform.position.x) > 3) {
                    if (initialCameraPosition.x - ProCamera2D.Instance.transform.position.x > 0)
                        MoveCameraLeft();
                    else
                        MoveCameraRight();
                    pauseTouch = true;
                }
            }
        }
    }

    void EndSwiping () {
        swiping = false;

        // A swipe that never jumped snaps back to the current position.
        if (!pauseTouch)
            MoveCameraBack();

        moveLeft = moveRight = moveDown = moveUp = false;
        pauseTouch = false;
    }

    /// <summary>
    /// In the web demo, completion only opens the promo panel. Otherwise the close button is
    /// swapped for the completed button, and that swap is what OpenMenu checks.
    /// </summary>
    public void SceneCompleted (bool pulsingButton = true) {
        if (QuestController.Instance.webGlDemo) {
            ShowPromo();
            return;
        }

        closeButton.gameObject.SetActive(false);
        completedButton.gameObject.SetActive(true);

        // Passing false replaces the completed button's animator with the normal one.
        if (pulsingButton == false)
        {
            completedButton.animator.runtimeAnimatorController = normalButtonAnimator;
        }
    }


    void ShowPromo () {
        promoPanel.SetActive(true);
        Debug.Log("Show promo");
    }

    public void UpdateCounter(string label, Sprite icon){
        counterLabel.text = label;

        // A null or destroyed sprite counts as false, so the current icon stays and only the label
        // changes.
        if (icon) {
            counterIcon.sprite = icon;
        }
    }

    public void ShowCounterAndHelp () {
        // Fades the counter in and restarts the help timer; after helpDuration seconds Update
        // calls ShowHelp.
        StartCoroutine(ShowCounterAndHelpCoroutine()); 
        helpCounter = 0;
        helpCounterActive = true;
    }

    /// <summary>
    /// Hides only the help button, leaving the counter visible.
    /// </summary>
    public void HideHelp()
    {
        // A duration of 0 hides the button at once; turning off interactable keeps the hidden
        // button from taking clicks.
        helpButton.image.CrossFadeAlpha(0, 0, true);
        helpButton.interactable = false;
        helpCounterActive = false;
    }

    public void HideCounterAndHelp () {
        counter.alpha = 0;
        // Hides the counter by alpha, not by deactivation, so the fade coroutine can bring it
        // back.
        helpButton.image.CrossFadeAlpha(0, 0, true);
        helpButton.interactable = false;
        helpCounterActive = false;
    }

    public void ShowHelp () {
        // If either map's current animal has no help asset, the method returns without touching
        // the button or the timer.
        if ( (SaveManager.data.currentAnimal != null && SaveManager.data.currentAnimal.helpAsset == null) ||
            (SaveManager.data.currentAnimalMap2 != null && SaveManager.data.currentAnimalMap2.helpAsset == null) )
            return;

        helpCounterActive = false;
        helpButton.interactable = true;
        helpButton.image.CrossFadeAlpha(1, 0.5f, true);
    }

    IEnumerator ShowCounterAndHelpCoroutine () {
        float elapsed = 0;
        float duration = 0.5f;
        while (true) {
            // Clamping elapsed makes the last frame reach duration exactly, so alpha ends at 1 and
            // the equality test ends the loop.
            elapsed = Mathf.Clamp(elapsed + Time.deltaTime, 0, duration);

            counter.alpha = Mathf.Lerp(0, 1, elapsed / duration);

            if (elapsed == duration)
                break;

            yield return new WaitForEndOfFrame();
        }
    }

    public void OpenHelp () {
        AutoFade.LoadLevel("help", 0.3f, 0.3f, Color.black);
        // Stores the camera index and active quest type so the help scene can read them.
        SaveManager.data.helpSystem.activeCameraIndex = GameController.Instance.cameraIndex;
        SaveManager.data.helpSystem.activeQuest = GameController.Instance.GetActiveQuestAssigner().type;
    }

    /// <summary>
    /// Calls Found on each active hidden object with an enabled collider whose type matches the
    /// current animal on either map.
    /// </summary>
    public void FindAllObjects () {
        HiddenObject[] objects = FindObjectsOfType<HiddenObject>();
        for (int i = 0; i < objects.Length; i++) {
            if (!objects[i].gameObject.activeSelf)
                continue;
            if (!objects[i].GetComponent<Collider2D>().enabled)
                continue;
            if (objects[i].type != SaveManager.data.currentAnimal && objects[i].type != SaveManager.data.currentAnimalMap2)
                continue;

            objects[i].Found();
        }
    }

    public void CloseDoubleClickHelp () {
        doubleClickHelp.SetActive(false);
        // Saves that the help was closed, so it stays hidden in later scenes and double clicks
        // start working.
        SaveManager.data.doubleClickHelpUsed = true;
        SaveManager.Save();
    }

}
