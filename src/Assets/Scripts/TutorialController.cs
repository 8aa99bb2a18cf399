/*
 * Runs a scripted tutorial level as one coroutine that shows timed messages, waits for the player
 * to finish each task, and then loads the next level. Init sets the shared Arrow statics and
 * fonts, hides the weapons below the scene, computes the message and tap rectangles and starts
 * TutorialCoroutine. Three methods share the message fields: ShowMessage sets the text and
 * timestamp and waits until messageEnabled clears, UpdateMessageStatus (from Update) starts the
 * fade-out on a tap and later clears the flag, and DrawMessage (from OnGUI) draws with alpha and
 * scale taken from messageTimestamp. The wait coroutines refill ammo and health every frame while
 * they poll for their goal.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TutorialController : LevelController {
    /*--------------------------- Configuration --------------------------*/
    /* Arrows */
    public float arrowsFadeInLapse = 0.5f;
    public float arrowsFadeOutLapse = 0.25f;
    public float arrowsSize = 0.15f;

    /* Message */
    public float messageFadeInLapse = 0.75f;
    /// <summary>
    /// Message sizes are fractions of the screen; the IPad pair is used when
    /// IsTabletOrDesktopComputer is true, otherwise the IPhone pair.
    /// </summary>
    public float messageFadeOutLapse = 0.25f;
    public float messageHeightIPad = 0.5f;
    public float messageMarginTop = 0.2f;
    public float messageWidthIPad = 0.5f;
    public float messageWidthIPhone = 0.75f;
    public float messageHeightIPhone = 0.5f;

    /* Tap */
    public float tapHeight = 0.5f;
    public float tapWidth = 0.5f;
    /// <summary>
    /// Minimum number of seconds between repeated "Try again" notifications while the player
    /// practises turning.
    /// </summary>
    public float timeBetweenTryAgainNotifications = 2f;

    /* Lateral Regions */
    public float regionOpacity = 0.4f;

    /*------------------------- Public methods ---------------------------*/
    public override void Init() {
        useGUILayout = true;
        isTutorial = true;

        // Arrow settings are static and shared by every Arrow, so they must be set before the
        // coroutine creates any arrow.
        Arrow.fadeInLapse = arrowsFadeInLapse;
        Arrow.fadeOutLapse = arrowsFadeOutLapse;
        Arrow.size = arrowsSize;
        Arrow.texture = arrowsTexture;

        fonts = GetComponent(typeof(FontManager)) as FontManager;
        if (settings.IsTabletOrDesktopComputer)
            messageSkin.label.font = fonts.littleFont;
        else
            messageSkin.label.font = fonts.bigFont;

        tapSkin.label.font = fonts.bigFont;

        // Looking around stays off until the movement step sets vwEnabled back to true.
        view = player.GetComponent(typeof(ViewController)) as ViewController;
        view.vwEnabled = false;

        weapons = weaponsObject.GetComponent(typeof(WeaponsController)) as WeaponsController;
        weapons.Disable();
        // The original height is kept so the weapons step can restore it; until then the weapons
        // sit at y = -100, out of view.
        weaponsOriginHeight = weaponsObject.transform.position.y;
        weaponsObject.transform.position = new Vector3(weaponsObject.transform.position.x, -100, weaponsObject.transform.position.z);

        player.HudRadarEnabled = false;

        l18n = GetComponent(typeof(L18n)) as L18n;
        player.Notify(l18n.Get("Tutorial"));
        
        // ComputeTapRect reads messageRect, so messageRect must be computed first; the centre is
        // the pivot for the fade-out shrink.
        messageRect = ComputeMessageRect();
        tapRect = ComputeTapRect();
        messageRectCenter = new Vector2(messageRect.x + messageRect.width / 2, messageRect.y + messageRect.height / 2);
        tapMessage = l18n.Get("Tap here to continue");

        // IsTutorialDone is set as soon as the tutorial starts, unlike IsTutorialCompleted, which
        // is only set at the end of TutorialCoroutine.
        settings.IsTutorialDone = true;
        StartCoroutine(TutorialCoroutine());
    }

    public override void OnDestroy() {
        // Leaving before the last message sends a "Not Completed" analytics event, and a visible
        // arrow is hidden.
        if (!settings.IsTutorialCompleted)
            GA_Design.NewEvent("Tutorial:Not Completed");

        if (arrow != null)
            arrow.Hide();
    }

    public override void SpawnTrainingBox() {
        // Spawns 20 units along the player's facing and 15 up; facing +Z gives (0, 15, 20).
        Vector3 p = player.transform.rotation * Vector3.forward * 20 + Vector3.up * 15;
        box = Instantiate(trainingBox, p, trainingBox.transform.rotation) as GameObject;
        box.SetActiveRecursively(true);

        // The weapons step hits and removes index 0 of this list.
        trainingBoxes.Add(box);
    }

    public override void SpawnTrainingTank() {
        tankCount = 1;
        currentTank = SpawnTank();

        // Keeps the direction from the origin but sets the distance to 40, so (30, 0, 40) becomes
        // (24, 0, 32).
        currentTank.transform.position = currentTank.transform.position.normalized * 40;
        (currentTank.GetComponent(typeof(TankBehaviour)) as TankBehaviour).health = 900;
    }

    /*------------------------ Private methods ---------------------------*/
    private IEnumerator ShowMessage(string message) {
        // A fresh timestamp restarts the fade-in, and the loop keeps the caller suspended until
        // UpdateMessageStatus clears messageEnabled.
        messageText = message;
        messageTimestamp = Time.time;
        messageEnabled = true;

        while (messageEnabled)
            yield return null;
    }

    private void DrawMessage() {
        if (messageEnabled) {
            /* Compute color */
            Matrix4x4 tmp = GUI.matrix;
            float tmpAlpha = GUI.color.a;
            if (messageIsOnFadeOut) {
                // Falls linearly from 1 to 0 over messageFadeOutLapse and drives both alpha and
                // size; with 0.25 s, 0.1 s into the fade gives 0.6.
                float scale = 1 - ((Time.time - messageTimestamp) / messageFadeOutLapse);
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, scale);
                GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), messageRectCenter);
            } else if (Time.time - messageTimestamp <= messageFadeInLapse) {
                // Linear fade-in; 0.375 s into a 0.75 s lapse gives alpha 0.5.
                float alpha = (Time.time - messageTimestamp) / messageFadeInLapse;
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
            } else {
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);
            }

            GUISkin tmpSkin = GUI.skin;
            GUI.skin = messageSkin;
            GUI.Label(messageRect, messageText);
            GUI.skin = tapSkin;
            GUI.Label(tapRect, tapMessage);
            GUI.skin = tmpSkin;

            // Restoring here keeps the arrows and regions drawn later in OnGUI from inheriting the
            // fade.
            GUI.matrix = tmp;
            GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, tmpAlpha);
        }
    }

    private void UpdateMessageStatus() {
        // A tap counts only once the fade-in has finished and view.isUpTouchIn reports tapRect;
        // the timestamp then restarts to time the fade-out.
        if (messageEnabled && !messageIsOnFadeOut &&
            view.isUpTouchIn(tapRect) &&
            Time.time - messageTimestamp > messageFadeInLapse) {
            messageIsOnFadeOut = true;
            messageTimestamp = Time.time;
        }

        // Once the fade-out lapse has passed, both flags are cleared, which ends the ShowMessage
        // loop.
        if (messageEnabled && messageIsOnFadeOut && Time.time - messageTimestamp > messageFadeOutLapse) {
            messageEnabled = false;
            messageIsOnFadeOut = false;
        }
    }

    private Rect ComputeTapRect() {
        // The tap area sits directly below the message with the same x and width; on a
        // 768-pixel-high screen with margin 0.2 and height 0.5, the message spans 153.6 to 537.6
        // and the tap area starts at 537.6.
        float y = messageRect.y + messageRect.height;
        float height = tapHeight * Screen.height;
        return new Rect(messageRect.x, y, messageRect.width, height);
    }

    private Rect ComputeMessageRect() {
        float width = settings.IsTabletOrDesktopComputer ? messageWidthIPad : messageWidthIPhone;
        float height = settings.IsTabletOrDesktopComputer ? messageHeightIPad : messageHeightIPhone;
        // Centres the message horizontally; width 0.75 on a 1136-pixel screen gives x = 142 and w
        // = 852.
        float x = (1 - width) / 2 * Screen.width;
        float y = messageMarginTop * Screen.height;
        float w = width * Screen.width;
        float h = height * Screen.height;

        return new Rect(x, y, w, h);
    }

    /// <summary>
    /// Adds up the signed yaw change frame by frame until it reaches ±360°; the sign of the first
    /// movement sets the required direction.
    /// </summary>
    private IEnumerator WaitUntilPlayerTurns360Degrees() {
        float timeWhenNotificationLastShown = 0.0f;
        Quaternion lastRotation = startRotation;
        float currentAngle = 0.0f;

        while (currentAngle < 360f && currentAngle > -360f) {
            Vector3 forwardA = player.transform.rotation * Vector3.forward;
            Vector3 forwardB = lastRotation * Vector3.forward;
            // Atan2(x, z) gives the heading around the vertical axis in degrees, and DeltaAngle
            // gives the shortest signed step between the two headings.
            float angleA = Mathf.Atan2(forwardA.x, forwardA.z) * Mathf.Rad2Deg;
            float angleB = Mathf.Atan2(forwardB.x, forwardB.z) * Mathf.Rad2Deg;
            float angleDiff = Mathf.DeltaAngle(angleA, angleB);

            // A frame with no turn (diff 0) or a turn against the accumulated sign resets
            // progress, so the player must keep turning one way; while currentAngle is 0, neither
            // test matches.
            if ((angleDiff >= 0 && currentAngle < 0) || (angleDiff <= 0 && currentAngle > 0)) {
                // A value of 0 means no notification has been shown yet.
                if (timeWhenNotificationLastShown == 0.0f || Time.time - timeWhenNotificationLastShown > timeBetweenTryAgainNotifications) {
                    player.Notify(l18n.Get("Try again"));
                    timeWhenNotificationLastShown = Time.time;
                }

                // Snaps the view back to the start angle, facing the reference box again.
                view.getViewPoint().XZAngle = startAngle;
                currentAngle = 0;
                lastRotation = startRotation;
            } else if (Mathf.Abs(angleDiff) > 0.00001f) {
                currentAngle += angleDiff;
                lastRotation = player.transform.rotation;
            }

            yield return null;
        }
    }

    private IEnumerator WaitUntilBoxDestroyed() {
        // Ammo and health are refilled every frame, so the player cannot run out before the box
        // goes inactive.
        while (box.active) {
            if (weapons.AKEnabled) weapons.AKAmmo = weapons.AKMaxAmmo;
            if (weapons.MGEnabled) weapons.MGAmmo = weapons.MGMaxAmmo;
            if (weapons.BZEnabled) weapons.BZAmmo = weapons.BZMaxAmmo;
            player.health = player.maxHealth;
            yield return null;
        }
    }

    private IEnumerator WaitUntilTankDestroyed() {
        bool isAlive = true;
        TankBehaviour tankBehaviour = currentTank.GetComponent(typeof(TankBehaviour)) as TankBehaviour;

        while (isAlive) {
            // The dead flag is read before the refill and tested on the next loop pass.
            isAlive = !tankBehaviour.dead;
            if (weapons.AKEnabled) weapons.AKAmmo = weapons.AKMaxAmmo;
            if (weapons.MGEnabled) weapons.MGAmmo = weapons.MGMaxAmmo;
            if (weapons.BZEnabled) weapons.BZAmmo = weapons.BZMaxAmmo;
            player.health = player.maxHealth;
            yield return null;
        }
    }

    public override void DrawRectangle(Rect rect, float opacity) {
        // Tints the white texture with the requested alpha and then restores the previous color.
        Color tmp = GUI.color;
        GUI.color = new Color(tmp.r, tmp.g, tmp.b, opacity);
        GUI.DrawTexture(rect, whiteSquareTexture);
        GUI.color = tmp;
    }

    /*------------------------------ States ------------------------------*/
    private IEnumerator TutorialCoroutine() {
        // Captured before looking is enabled; WaitUntilPlayerTurns360Degrees resets to these
        // values.
        startRotation = player.transform.rotation;
        startAngle = view.getViewPoint().XZAngle;
        yield return new WaitForSeconds(2);
        /* Intro */
        arrow = new Arrow(0.5f, 0.845f, 0.075f, 45);
        yield return StartCoroutine(ShowMessage(l18n.Get("Welcome to the desert soldier! In this tutorial you will learn how to defend your position and how to survive. You can restart or cancel this tutorial by tapping the pause button.")));
        arrow.Hide();
        
        yield return new WaitForSeconds(1);

        /* Configuration */
        yield return StartCoroutine(ShowMessage(l18n.Get("There are 2 controller modes, with a pad that is displayed on the screen when you press, which is called \"Beginner Mode\" in the settings, or pressing on the screen to look around. You can change the settings and start the tutorial again to try them.")));
        // The box is spawned before the turning step so it can serve as the reference point.
        SpawnTrainingBox();
        yield return new WaitForSeconds(1);

        /* Movement around */
        if (!settings.IsBeginnerModeEnabled) {
            // The lateral touch regions are highlighted only outside beginner mode.
            showLeftRegion = true;
            showRightRegion = true;
        }
        yield return new WaitForSeconds(0.15f); // Workaround to prevent that player see the box before is ready
        yield return StartCoroutine(ShowMessage(l18n.Get("Observe the battlefield while turning around 360º without stopping or changing direction, you can use the box as reference. If you stop or change direction you will automatically look again towards the box.")));
        player.Notify(l18n.Get("Try to move your head around now"));
        view.vwEnabled = true;

        yield return new WaitForSeconds(1);
        yield return StartCoroutine(WaitUntilPlayerTurns360Degrees());

        /* Weapons */
        player.showStatusBars = true;
        weapons.Enable();
        showLeftRegion = false;
        showRightRegion = false;

        // Brings the weapons back from below the scene to their saved height.
        weaponsObject.transform.position = new Vector3(weaponsObject.transform.position.x, weaponsOriginHeight, weaponsObject.transform.position.z);
        yield return new WaitForSeconds(0.15f); // Workaround to prevent that player see shot button before is ready

        player.showShootButton = true;
        arrow = new Arrow(0, 0.125f, 0.7f, 225);
        yield return StartCoroutine(ShowMessage(l18n.Get("To fire your weapon tap the shot button with your free hand. Try to shoot the parachute drop box in front of you.")));
        arrow.Hide();
        player.Notify(l18n.Get("Destroy the falling box"));

        (trainingBoxes[0].GetComponent(typeof(BoxBehaviour)) as BoxBehaviour).Hit();
        trainingBoxes.RemoveAt(0);
        SpawnTrainingBox();

        yield return StartCoroutine(WaitUntilBoxDestroyed());
        yield return new WaitForSeconds(1);

        yield return StartCoroutine(ShowMessage(l18n.Get("The boxes help by giving you ammunition and health points. Get all you can.")));
        yield return new WaitForSeconds(1);
        
        arrow = new Arrow(0, 0.25f, 0.65f, 210);
        player.showWeaponsSelector = true;
        yield return StartCoroutine(ShowMessage(l18n.Get("You have several weapons in your arsenal. The weapons are unlocked as you progress in the classic mode. To switch weapons use the weapons slider.")));
        arrow.Hide();
        yield return new WaitForSeconds(1);
        
        yield return StartCoroutine(ShowMessage(l18n.Get("To finish this tutorial we will see if you can destroy a tank. You'll have to use a bazooka. Do not worry about your health or ammunition, it will be easy.")));
        player.Notify(l18n.Get("Destroy the tank"));

        // The bazooka is enabled and filled here so the tank can be fought with it.
        weapons.BZEnabled = true;
        weapons.BZAmmo = weapons.BZMaxAmmo;
        SpawnTrainingTank();
        
        yield return StartCoroutine(WaitUntilTankDestroyed());
        yield return new WaitForSeconds(1);

        yield return StartCoroutine(ShowMessage(l18n.Get("Good job soldier! Try it now with a real mission.")));

        // The completion event is sent only on the first completed run.
        if (!settings.IsTutorialCompleted) {
            settings.IsTutorialCompleted = true;

            GA_Design.NewEvent("Tutorial:Completed");
        }
        Application.LoadLevel(nextLevel);
    }

    /*-------------------------------------------------------------------*/

    public override void OnGUI() {
        // Message first, then arrows, then regions, so the regions are drawn over the message.
        DrawMessage();
        Arrow.OnGUIDraw();

        if (showLeftRegion)
            DrawRectangle(view.LeftRegion, regionOpacity);

        if (showRightRegion)
            DrawRectangle(view.RightRegion, regionOpacity);
    }

    public override void Update() {
        // Tap and fade timing for the message is handled once per frame here.
        UpdateMessageStatus();
    }
}
