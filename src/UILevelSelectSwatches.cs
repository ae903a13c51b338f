/*
 * Builds a horizontally scrolling row of level buttons, one per swatch sprite, and drives it by
 * touch. Start creates the buttons, covers locked ones with an unlock overlay, and moves the
 * container onto the last played level. Each frame, Update finds the button nearest the center
 * marker and shifts the seasonal gradient when that button's tag changes. It also turns touch
 * moves into drags: on release, a flick hands off to Inertia, which then calls SnapToCenter, while
 * a tap snaps directly. The container's x stays within [containerRight, 0], and button i is
 * centered when x = -i * buttonSpacing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILevelSelectSwatches : MonoBehaviour {

    public Transform levelButtonsContainer;
    public GameObject levelButtonPrefab;
    public Transform center;
    public RawImage gradientBG;
    public CanvasScaler CanvasLevelSelect;
    public GameLoader mainCamGameLoader;
    public UIMainMenu uiMainMenu;
    public GameObject buttonOverlayPrefab;

    /// <summary>
    /// Half the canvas reference width, so two buttons share one screen width; e.g. a reference
    /// width of 1080 gives 540.
    /// </summary>
    private float buttonSpacing;
    /// <summary>
    /// Touch position from the previous Began or Moved frame, so each Moved step measures only the
    /// distance since then.
    /// </summary>
    private Vector2 initTouchPos = Vector2.zero;
    private List<Button> levelButtonList;
    private List<Transform> levelButtonTransform;
    /// <summary>
    /// Index of the button where the gradient last changed season; it only moves when the nearest
    /// button's tag differs, so Update compares seasons rather than individual buttons.
    /// </summary>
    private int initButtonID;
    /// <summary>
    /// Leftmost allowed container x, the negated position of the last button; with 10 buttons at
    /// 540 spacing it is -4860.
    /// </summary>
    private float containerRight;
    private float mouseSpeed;
    private Coroutine DraggingCoroutine;
    private Coroutine InertiaCoroutine;
    private Coroutine SnapToCenterCoroutine;
    private int nearestButtonID;
    /// <summary>
    /// Sign of the latest horizontal touch delta (-1, 0 or 1); Inertia also reads it when it
    /// starts.
    /// </summary>
    private float touchDirection;
    private float touchSpeed;

    void Awake() {
        levelButtonList = new List<Button>();
        levelButtonTransform = new List<Transform>();
    }

    void Start() {
        // Must be set before InstantiateLevelButtons, which lays out the buttons with this
        // spacing.
        buttonSpacing = CanvasLevelSelect.referenceResolution.x / 2;
        InstantiateLevelButtons();

        // Assumes levelUnlocked has an entry for every button index.
        for (int i = 0; i < levelButtonList.Count; i++) {
            levelButtonList[i].interactable = GameManager.instance.levelUnlocked[i];
        }

        // Runs after interactable is set, because overlays are added only to buttons that are not
        // interactable.
        InstantiateLockedButtonOverlay();
        InitializeContainerPosition();
        containerRight = -buttonSpacing * (levelButtonTransform.Count - 1);
    }

    void Update() {
        nearestButtonID = FindNearestButtonID();

        // A season change under the center slides the gradient by 0.25: right when the new nearest
        // button has a higher index, left otherwise; e.g. uvRect.x goes from 0.25 to 0.5 when
        // moving to a higher index.
        if (levelButtonTransform[nearestButtonID].tag != levelButtonTransform[initButtonID].tag) {
            if (nearestButtonID > initButtonID) {
                gradientBG.uvRect = new Rect(gradientBG.uvRect.x + 0.25f, gradientBG.uvRect.y, gradientBG.uvRect.width, gradientBG.uvRect.height);
            }

            else {
                gradientBG.uvRect = new Rect(gradientBG.uvRect.x - 0.25f, gradientBG.uvRect.y, gradientBG.uvRect.width, gradientBG.uvRect.height);
            }

            initButtonID = nearestButtonID;
        }

        if (Input.touchCount > 0) {
            touchDirection = Input.GetTouch(0).deltaPosition.x;
            // Reduced to its sign so that direction and speed are handled separately; a zero delta
            // stays 0, and DragContent then moves nothing.
            if (touchDirection != 0) {
                touchDirection = Mathf.Sign(touchDirection);
            }

            // A new touch resets the reference point and touchSpeed, so a release without any
            // Moved frame counts as a tap.
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                initTouchPos = Input.GetTouch(0).position;
                touchSpeed = 0;
            }

            else if (Input.GetTouch(0).phase == TouchPhase.Moved) {
                // Grabbing the row during a flick or a snap stops them so the finger takes over.
                if (InertiaCoroutine != null) {
                    StopCoroutine(InertiaCoroutine);
                }

                if (SnapToCenterCoroutine != null) {
                    StopCoroutine(SnapToCenterCoroutine);
                }

                Vector2 endTouchPos = Input.GetTouch(0).position;
                // Speed is five times the pixel distance moved this frame; e.g. a 12 px move gives
                // 60 units of container travel.
                touchSpeed = (endTouchPos - initTouchPos).magnitude * 5;
                DragContent(touchSpeed, touchDirection);
                initTouchPos = endTouchPos;
            }

            else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                if (InertiaCoroutine != null) {
                    StopCoroutine(InertiaCoroutine);
                }

                // touchSpeed keeps this touch's last moved value; a tap leaves it 0 and snaps.
                if (touchSpeed > 0) {
                    // A flick only starts strictly inside the range; when released at either edge,
                    // the row neither coasts nor snaps.
                    if (levelButtonsContainer.localPosition.x < 0) {
                        if (levelButtonsContainer.localPosition.x > containerRight) {
                            float initContainerPos = levelButtonsContainer.localPosition.x;
                            InertiaCoroutine = StartCoroutine(Inertia(initContainerPos, touchSpeed));
                        }
                    }
                }

                else {
                    SnapToCenterCoroutine = StartCoroutine(SnapToCenter(nearestButtonID));
                }
            }
        }
    }

    /// <summary>
    /// Lays out one button per sprite, spaced buttonSpacing apart from x = 0, and fills
    /// levelButtonTransform and levelButtonList in the same order, so one index means the same
    /// button in both lists and in levelUnlocked.
    /// </summary>
    void InstantiateLevelButtons() {
        int i = 0;
        float buttonPos = 0;
        Sprite[] swatches = Resources.LoadAll<Sprite>("UI_SpriteSheet_LevelSwatches");

        foreach (Sprite swatch in swatches) {
            GameObject levelButton = Instantiate(levelButtonPrefab);
            levelButton.GetComponent<Image>().sprite = swatch;
            // DataLevels.LevelName needs at least as many entries as there are sprites.
            levelButton.transform.Find("Text_LevelName").GetComponent<Text>().text = DataLevels.LevelName[i];
            levelButton.transform.Find("Text_LevelNumber").GetComponent<Text>().text = "LEVEL " + i.ToString();
            levelButton.name = "Button_Level_" + i.ToString();

            // The tag comes from the season word in the sprite name; if several words match, the
            // last check wins, and a name with none keeps the prefab's tag.
            if (swatch.name.Contains("Spring")) {
                levelButton.tag = "Spring";
            }

            if (swatch.name.Contains("Summer")) {
                levelButton.tag = "Summer";
            }

            if (swatch.name.Contains("Autumn")) {
                levelButton.tag = "Autumn";
            }

            if (swatch.name.Contains("Winter")) {
                levelButton.tag = "Winter";
            }

            // worldPositionStays false keeps the prefab's local layout under the container.
            levelButton.transform.SetParent(levelButtonsContainer, false);
            levelButton.transform.localPosition = new Vector3(buttonPos, 0, 0);
            // Copied into a per-iteration local so that each listener captures its own value;
            // button i loads level i + 2, and InitializeContainerPosition subtracts 2 to map back.
            int levelNumber = i + 2;
            levelButton.GetComponent<Button>().onClick.AddListener(() => { mainCamGameLoader.LoadLevel(levelNumber); });

            levelButtonTransform.Add(levelButton.transform);
            levelButtonList.Add(levelButton.GetComponent<Button>());
            i++;
            buttonPos += buttonSpacing;
        }
    }

    /// <summary>
    /// Covers each locked button with a clickable overlay whose price depends on the season;
    /// clicking it opens the unlock canvas, and UIMainMenu.InstantiateUnlockLevelCanvas reads the
    /// clicked overlay from the event system's selected object.
    /// </summary>
    void InstantiateLockedButtonOverlay() {
        foreach (Transform button in levelButtonTransform) {
            if (!button.GetComponent<Button>().interactable) {
                GameObject buttonOverlay = Instantiate(buttonOverlayPrefab, button.position, button.rotation);
                // The overlay inherits the button's tag so the price can be chosen by season.
                buttonOverlay.tag = button.tag;

                if (buttonOverlay.CompareTag("Spring")) {
                    buttonOverlay.GetComponentInChildren<Text>().text = "UNLOCK FOR \n 20 COINS";
                }

                else if (buttonOverlay.CompareTag("Summer")) {
                    buttonOverlay.GetComponentInChildren<Text>().text = "UNLOCK FOR \n 40 COINS";
                }

                else if (buttonOverlay.CompareTag("Autumn")) {
                    buttonOverlay.GetComponentInChildren<Text>().text = "UNLOCK FOR \n 80 COINS";
                }

                else if (buttonOverlay.CompareTag("Winter")) {
                    buttonOverlay.GetComponentInChildren<Text>().text = "UNLOCK FOR \n 100 COINS";
                }

                // SetParent keeps the world position here, which can change the local scale, so
                // the scale is reset to one afterwards.
                buttonOverlay.transform.SetParent(button);
                buttonOverlay.transform.localScale = Vector3.one;
                buttonOverlay.GetComponent<Button>().onClick.AddListener(() => { uiMainMenu.InstantiateUnlockLevelCanvas(); });
            }
        }
    }

    /// <summary>
    /// Centers the last played level by moving the container to minus its button's x, and sets the
    /// gradient offset for that button's season; without the saved key the row starts at index 0,
    /// and the gradient and initButtonID keep their defaults.
    /// </summary>
    void InitializeContainerPosition() {
        if (PlayerPrefs.HasKey("LevelLastPlayed")) {
            // The saved value is a level number, so subtracting 2 gives the button index; it must
            // lie within the list.
            int lastPlayed = PlayerPrefs.GetInt("LevelLastPlayed") - 2;
            levelButtonsContainer.localPosition = new Vector3(-levelButtonTransform[lastPlayed].localPosition.x, 0, 0);

            if (levelButtonTransform[lastPlayed].CompareTag("Spring")) {
                gradientBG.uvRect = new Rect(0.25f, gradientBG.uvRect.y, gradientBG.uvRect.width, gradientBG.uvRect.height);
            }

            else if (levelButtonTransform[lastPlayed].CompareTag("Summer")) {
                gradientBG.uvRect = new Rect(0.50f, gradientBG.uvRect.y, gradientBG.uvRect.width, gradientBG.uvRect.height);
            }

            else if (levelButtonTransform[lastPlayed].CompareTag("Autumn")) {
                gradientBG.uvRect = new Rect(0.75f, gradientBG.uvRect.y, gradientBG.uvRect.width, gradientBG.uvRect.height);
            }

            else if (levelButtonTransform[lastPlayed].CompareTag("Winter")) {
                gradientBG.uvRect = new Rect(0f, gradientBG.uvRect.y, gradientBG.uvRect.width, gradientBG.uvRect.height);
            }

            // Because the nearest button is now this one, the first Update sees matching tags and
            // does not shift the gradient again.
            initButtonID = lastPlayed;
        }

        else {
            levelButtonsContainer.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Moves the row by dragSpeed in dragDirection, never past x = 0 or containerRight; if the row
    /// is already at an edge and pushed outward, it stays pinned there, and a step that overshoots
    /// is clamped back.
    /// </summary>
    void DragContent(float dragSpeed, float dragDirection) {
        if (levelButtonsContainer.localPosition.x >= 0 && dragDirection > 0) {
            levelButtonsContainer.localPosition = Vector3.zero;
        }

        else if (levelButtonsContainer.localPosition.x <= containerRight && dragDirection < 0) {
            levelButtonsContainer.localPosition = new Vector3(containerRight, 0, 0);
        }

        else {
            levelButtonsContainer.Translate(dragSpeed * dragDirection, 0, 0);

            if (levelButtonsContainer.localPosition.x >= 0 && dragDirection > 0) {
                levelButtonsContainer.localPosition = Vector3.zero;
            }

            else if (levelButtonsContainer.localPosition.x <= containerRight && dragDirection < 0) {
                levelButtonsContainer.localPosition = new Vector3(containerRight, 0, 0);
            }
        }
    }

    /// <summary>
    /// Coasts the row toward a target beyond the release point, then snaps to the nearest button.
    /// The Lerp factor is constant: SmoothStep(0.8, 0, 0.2) is about 0.717, so each frame covers
    /// roughly 72% of the remaining distance until within 2 units.
    /// </summary>
    IEnumerator Inertia(float initContainerPos, float dragSpeed) {
        // Target lies dragSpeed further along the flick's direction.
        float targetPos = initContainerPos + dragSpeed * touchDirection;

        while (Mathf.Abs(levelButtonsContainer.localPosition.x - targetPos) > 2f) {
            // Reaching an edge clamps the row and stops this coroutine at its next yield, so the
            // snap after the loop does not run.
            if (levelButtonsContainer.localPosition.x >= 0) {
                levelButtonsContainer.localPosition = Vector3.zero;
                StopCoroutine(InertiaCoroutine);
            }

            else if (levelButtonsContainer.localPosition.x <= containerRight) {
                levelButtonsContainer.localPosition = new Vector3(containerRight, 0, 0);
                StopCoroutine(InertiaCoroutine);
            }

            else {
                levelButtonsContainer.localPosition = new Vector3(Mathf.Lerp(levelButtonsContainer.localPosition.x, targetPos, Mathf.SmoothStep(0.8f, 0, 0.2f)), 0, 0);
            }

            yield return null;
        }

        // nearestButtonID holds Update's most recent result, so the snap targets the button where
        // the row ended up.
        SnapToCenterCoroutine = StartCoroutine(SnapToCenter(nearestButtonID));
        yield return null;
    }

    /// <summary>
    /// Compares each button's world x with the center marker; when distances are equal, the second
    /// loop keeps the highest index.
    /// </summary>
    int FindNearestButtonID() {
        int nearestButtonID = 0;
        float[] distanceToCenter = new float[levelButtonTransform.Count];

        for (int i = 0; i < levelButtonTransform.Count; i++) {
            distanceToCenter[i] = Mathf.Abs(center.position.x - levelButtonTransform[i].position.x);
        }

        float minDistToCenter = Mathf.Min(distanceToCenter);

        for (int i = 0; i < distanceToCenter.Length; i++) {
            if (minDistToCenter == distanceToCenter[i]) {
                nearestButtonID = i;
            }
        }

        return nearestButtonID;
    }

    /// <summary>
    /// Eases the row until the given button is centered: SmoothStep(0.1, 0, 0.1) is about 0.097, so
    /// roughly 10% of the remaining gap closes each frame, and the exact target is set once within
    /// 0.5 units; the step per frame ignores frame time.
    /// </summary>
    IEnumerator SnapToCenter(int nearestButtonID) {
        float targetPos = -levelButtonTransform[nearestButtonID].localPosition.x;
        while (Mathf.Abs(levelButtonsContainer.localPosition.x - targetPos) > 0.5f) {
            levelButtonsContainer.localPosition = new Vector3(Mathf.Lerp(levelButtonsContainer.localPosition.x, targetPos, Mathf.SmoothStep(0.1f, 0, 0.1f)), 0, 0);
            yield return null;
        }

        levelButtonsContainer.localPosition = new Vector3(targetPos, 0, 0);
        yield return null;
    }
}
