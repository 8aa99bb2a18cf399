/*
 * Runs a Unity main menu scene with three sheets (main, classic level selection and settings) and
 * a timed cross-fade between them. Awake reads the shared GeneralSettings instance, sets up sound
 * mutes, localized strings and fonts, and computes every screen rectangle once from fractional
 * margins. Each frame Update polls touches to set hover flags and act on released taps, while
 * OnGUI draws the scrolling title and then the sheet for currentState. Sheet changes go through
 * StartTransition, and DrawGUI fades the old sheet out and the new one in until UpdateTransition
 * switches state. Toggles write straight to GeneralSettings, but the pad-sensitivity slider is
 * only saved in OnDestroy.
 */
using UnityEngine;

[System.Serializable]
public partial class MainMenuController : MonoBehaviour
{
	/// <summary>
	/// Layout values are fractions of Screen.width or Screen.height, turned into pixels later by
	/// the Compute methods. For example, titleHeight 0.4 on a 600-pixel-high screen gives a
	/// 240-pixel title band.
	/// </summary>
	public MainMenuController ()
	{
		titleHeight= 0.4f;
		webTitleSpeed = 0.1f;
		webTitleHeight = 0.35f;
		transitionDelay = 0.5f;

		classicModeTopMargin = 0.5f;
		classicModeIPhoneTopMargin = 0.5f;
		classicModeLeftMargin = 0.5f;
		classicModeHeight = 0.1f;
		endlessModeTopMargin = 0.01f;
		endlessModeIPhoneTopMargin = 0.01f;
		tutorialModeTopMargin = 0.01f;
		tutorialModeIPhoneTopMargin = 0.01f;
		achievementsTopMargin = 0.01f;
		achievementsIPhoneTopMargin = 0.01f;
		scoresTopMargin = 0.01f;
		scoresIPhoneTopMargin = 0.01f;
		optionsTopMargin = 0.01f;
		optionsIPhoneTopMargin = 0.01f;
		otherAppsLeftMargin = 0.01f;
		otherAppsTopMargin = 0.99f;
		
		classicModeButtonSize = 0.15f;
		classicModeButtonsMarginTop = 0.25f;
		classicModeButtonsMarginLeft = 0.2f;
		classicModeButtonsPadding = 0.05f;
		classicModeButtonsRowItems = 4;
		classicModeButtonsStarSize = 0.15f;
		classicModeButtonsStarTopMargin = 0.25f;
		classicModeButtonsStarLeftMargin = 0.2f;
		classicModeButtonsStarPadding = 0.05f;

		settingsHeight = 0.1f;
		settingsKeyWidth = 0.2f;
		settingsMarginRight = 0.1f;
		settingsMarginTop = 0.25f;
		settingsValueWidth = 0.2f;
		settingsVerticalPadding = 0.05f;
		settingsBackIPhonePosition = new Vector2(0.1f, 0.1f);
		settingsIPhoneVerticalPadding = 0.08f;
		settingsPadSensitivitySliderLeftMargin = 0.01f;
		settingsPadSensitivitySliderTopMargin = 0.01f;
		settingsPadSensitivitySliderWidthAdjustment = -0.01f;

		// Every setting read or toggled by this menu goes through this one shared instance, so
		// changes here are visible to other code that asks GetInstance for it.
		settings = GeneralSettings.GetInstance ();

		// The menu starts mid-transition from State.None to State.Main. DrawGUI has no case for
		// None, so the first half-second fades the main sheet in over nothing.
		currentState = State.Transition;
		fromState = State.None;
		toState = State.Main;

		// Placeholder only; Awake replaces it with the stored PadSensitivity before anything is
		// drawn.
		settingsPadSensitivityValue = 0.1f;
	}
	public virtual void Awake ()
	{
		// Override the time scale in case it was set to zero
		Time.timeScale = 1;

		// The slider works on a local copy read right after this reset; the copy is written back
		// to PadSensitivity in OnDestroy.
		settings.ResetTempPadSensitivity ();
		settingsPadSensitivityValue = settings.PadSensitivity;

		// The component's own AudioSource follows the music setting and shellSound follows the
		// effects setting; the Toggle methods keep these mute flags in step afterwards.
		audio.mute = !settings.IsMusicEnabled;
		shellSound.mute = !settings.IsAudioEnabled;
		isTutorialDone = settings.IsTutorialDone;
		l18n = GetComponent (typeof(L18n)) as L18n;

		// The GA component from the instantiated prefab is stored on settings and given its keys,
		// build string and flags from settings before Activate is called.
		GameObject gaObject = (GameObject) Instantiate (gameAnalyticsPrefab, transform.position, transform.rotation);
	
		GA gaObjectScript = (GA) gaObject.GetComponent (typeof(GA));
		settings.gameAnalyticsScript = gaObjectScript;
		gaObjectScript.PublicKey = settings.GameAnalyticsGameKey;
		gaObjectScript.PrivateKey = settings.GameAnalyticsSecretKey;
		gaObjectScript.Build = settings.version;
		gaObjectScript.IncludeSystemSpecs = true;
		gaObjectScript.ArchiveData = true;

		gaObjectScript.Activate ();
		
		// Old devices such as the iPhone 3GS get the simplest quality level
		if (settings.IsOldDevice) {
			// Searches the configured quality levels by name and selects the one called "Super
			// simple"; if no level has that name the quality level is left unchanged.
			string[] qualityNames = QualitySettings.names;
			for (int i = 0; i < qualityNames.Length; i++) {
				if (qualityNames[i] == "Super simple")
					QualitySettings.SetQualityLevel (i, true);
			}
		}
		
		// The returned object is kept so Start can call ShowFullscreen on it.
		revmob = RevMob.Start (settings.revMobAppIDs);

		// All menu and settings texts are looked up once here through the L18n component on the
		// same GameObject, so they do not follow a language change until the scene reloads.
		classicModeText = l18n.Get ("Classic Mode");
		endlessModeText = l18n.Get ("Endless Mode");
		tutorialModeText = l18n.Get ("Tutorial");
		achievementsText = l18n.Get ("Achievements");
		scoresText = l18n.Get ("Scores");
		optionsText = l18n.Get ("Settings & Info");
		otherAppsText = l18n.Get ("Other apps");

		settingsOnText = l18n.Get ("On");
		settingsOffText = l18n.Get ("Off");
		settingsRedBloodText = l18n.Get ("Normal");
		settingsGreenBloodText = l18n.Get ("Green");
		settingsBloodText = l18n.Get ("Blood :");
		settingsAudioText = l18n.Get ("Audio Effects :");
		settingsMusicText = l18n.Get ("Music :");
		settingsLeftHandedText = l18n.Get ("Left-handed mode :");
		settingsPadSensitivityText = l18n.Get ("Pad Sensitivity :");
		settingsBeginnerModeText = l18n.Get ("Beginner mode :");
		settingsCreditsText = l18n.Get ("Credits");

		// Defaults only; UpdateSettingsValueStrings below replaces them with values that match the
		// stored settings.
		settingsBloodValue = settingsRedBloodText;
		settingsAudioValue = settingsOnText;
		settingsMusicValue = settingsOnText;
		settingsLeftHandedValue = settingsOffText;
		settingsBeginnerModeValue = settingsOffText;
			
		// The big font is pushed into every skin this menu draws labels with, so skins keep their
		// layout but share one font.
		fonts = GetComponent (typeof(FontManager)) as FontManager;	
		menuOptionSkin.label.font = fonts.bigFont;
		menuHoverOptionSkin.label.font = fonts.bigFont;

		settingsKeySkin.label.font = fonts.bigFont;
		settingsValueSkin.label.font = fonts.bigFont;
		settingsValueHoverSkin.label.font = fonts.bigFont;
	
		// Calculations relative to the screen
		titleRect = ComputeTitleRect ();
		webTitleRect = ComputeWebTitleRect ();
		classicModeRect = ComputeClassicModeRect ();
		endlessModeRect = ComputeEndlessModeRect ();
		tutorialRect = ComputeTutorialRect ();
		achievementsRect = ComputeAchievementsRect ();
		scoresRect = ComputeScoresRect ();
		settingsRect = ComputeSettingsRect ();
		
		// Settings rows are numbered from 1, and each key label sits to the left of its value cell
		// in the same row.
		settingsBloodKeyRect = ComputeSettingsKeyOption (1);
		settingsBloodValueRect = ComputeSettingsValueOption (1);
		settingsAudioKeyRect = ComputeSettingsKeyOption (2);
		settingsAudioValueRect = ComputeSettingsValueOption (2);
		settingsMusicKeyRect = ComputeSettingsKeyOption (3);
		settingsMusicValueRect = ComputeSettingsValueOption (3);
		settingsLeftHandedKeyRect = ComputeSettingsKeyOption (4);
		settingsLeftHandedValueRect = ComputeSettingsValueOption (4);
		settingsPadSensitivityKeyRect = ComputeSettingsKeyOption (5);
		settingsPadSensitivityValueRect = ComputeSettingsValueOption (5);
		// Nudges the slider inside its value cell. On a 1000x600 screen the margins and adjustment
		// move it 10 pixels right and 6 pixels down, and make it 10 pixels narrower.
		settingsPadSensitivityValueRect.x += settingsPadSensitivitySliderLeftMargin * Screen.width;
		settingsPadSensitivityValueRect.y += settingsPadSensitivitySliderTopMargin * Screen.height;
		settingsPadSensitivityValueRect.width += settingsPadSensitivitySliderWidthAdjustment * Screen.width;
		settingsBeginnerModeKeyRect = ComputeSettingsKeyOption (6);
		settingsBeginnerModeValueRect = ComputeSettingsValueOption (6);
		// Credits uses the value column's rect at row 7, below the last setting.
		settingsCreditsRect = ComputeSettingsValueOption (7);
		UpdateSettingsValueStrings ();
	
		// Anchors the opening fade-in that the constructor set up to the time Awake ran.
		transitionTimestamp = Time.time;	
	
		// Fill classic mode sheet with content
		StartClassicModeSheet ();

		// The callback only logs the result; nothing in this menu waits for or reads the
		// authentication outcome.
		Social.localUser.Authenticate(success => 
		{
			Debug.Log (success ? "Auth ok" : "Failed to auth");
		});
	}
	public virtual void Start() {
		
		// The launch counter is raised on every scene start and stored back in settings.
		int newTotalLaunches = settings.TotalLaunches + 1;
		settings.TotalLaunches = newTotalLaunches;
		
		// Launch RevMob ad only during the first two minutes after app opening
		if (newTotalLaunches > 1 && Time.time < 120 && settings.shouldShowRevMobAd) 
		{
			// An ad is shown at RevMob start we will wait for some time time
			// before showing the next one (at least settings.timeBetweenAds)
			if (settings.timeWhenAdLastShown == 0 
				|| Time.time > settings.timeWhenAdLastShown + settings.timeBetweenAds) 
				{
					
		      		// Clearing the flag and stamping the time before showing makes later Start
		      		// calls skip the ad until some other code sets shouldShowRevMobAd again.
		      		settings.shouldShowRevMobAd = false;
		      		settings.timeWhenAdLastShown = Time.time;
		      	
		      		revmob.ShowFullscreen ();
		      	
            }
        }
	}
	/// <summary>
	/// Saves the slider value that the settings sheet has been editing; until this runs,
	/// PadSensitivity keeps its earlier value.
	/// </summary>
	public virtual void OnDestroy () {
		settings.PadSensitivity = settingsPadSensitivityValue;
	}
	
	/// <summary>
	/// Full-width band from the top of the screen, drawn above the scrolling web title.
	/// </summary>
	public virtual Rect ComputeTitleRect () {
		return new Rect (0, 0, Screen.width, Screen.height * titleHeight);
	}
	/// <summary>
	/// The web title rect is kept in a field and moved every frame by DrawTitle, so it is built
	/// only once in Awake.
	/// </summary>
	public virtual Rect ComputeWebTitleRect () {
		return new Rect (0, 0, Screen.width, Screen.height * webTitleHeight);
	}

	/// <summary>
	/// Shared by the classic and settings sheets; both set isClassicModeBackButtonHover in Update,
	/// and that flag picks the pressed texture.
	/// </summary>
	public virtual void DrawBackButton (Rect rect) {
		Texture tex = isClassicModeBackButtonHover ? backButtonPressedTexture : backButtonTexture;
		GUI.DrawTexture (rect, tex);
	}

	// 
	// CLASSIC MODE SHEET
	// 
	public virtual void StartClassicModeSheet ()
	{
		// Runs once from Awake. It fills ClassicLevelButton's static layout and look fields, then
		// creates twelve numbered buttons. The new objects are not stored here; the Classic sheet
		// later reaches them only through ClassicLevelButton's static OnUpdate and OnGUIDraw.
		classicModeBackRect = ComputeClassicModeBackRect ();
		classicModeButtonsSkin.label.font = fonts.bigFont;
		classicModeButtonsPressedSkin.label.font = fonts.bigFont;

		ClassicLevelButton.defaultTexture = classicModeButtonTexture; 
		ClassicLevelButton.pressedTexture = classicModePressedButtonTexture; 
		ClassicLevelButton.defaultSkin = classicModeButtonsSkin; 
		ClassicLevelButton.pressedSkin = classicModeButtonsPressedSkin;
		ClassicLevelButton.buttonSize = classicModeButtonSize;
		ClassicLevelButton.leftMargin = classicModeButtonsMarginLeft;
		ClassicLevelButton.topMargin = classicModeButtonsMarginTop;
		ClassicLevelButton.padding = classicModeButtonsPadding;
		ClassicLevelButton.rowItems = classicModeButtonsRowItems;
		ClassicLevelButton.starNotAchievedTexture = classicModeButtonsStarNotAchievedTexture;
		ClassicLevelButton.starAchievedTexture = classicModeButtonsStarAchievedTexture;
		ClassicLevelButton.starSize = classicModeButtonsStarSize;
		ClassicLevelButton.starTopMargin = classicModeButtonsStarTopMargin;
		ClassicLevelButton.starLeftMargin = classicModeButtonsStarLeftMargin;
		ClassicLevelButton.starPadding = classicModeButtonsStarPadding;

		new ClassicLevelButton (1);
		new ClassicLevelButton (2);
		new ClassicLevelButton (3);
		new ClassicLevelButton (4);
		new ClassicLevelButton (5);
		new ClassicLevelButton (6);
		new ClassicLevelButton (7);
		new ClassicLevelButton (8);
		new ClassicLevelButton (9);
		new ClassicLevelButton (10);
		new ClassicLevelButton (11);
		new ClassicLevelButton (12);
	}

	//
	// MAIN MENU
	// 

	public virtual Rect ComputeClassicModeRect () {
		// The classic item fills from the horizontal middle to the right edge. On a 1000x600
		// screen it starts at x 500 and y 300 and is 500 wide and 60 high.
		float top;
		if(settings.IsTabletOrDesktopComputer)
			top = classicModeTopMargin*Screen.height;
		else
			top = classicModeIPhoneTopMargin*Screen.height;
		float left = classicModeLeftMargin*Screen.width;
		float width = Screen.width-left;
		float height = classicModeHeight*Screen.height;

		return new Rect (left, top, width, height);	
	}

	public virtual Rect ComputeClassicModeBackRect ()
	{
		// Margins and button height scale with screen height, but padding scales with width.
		float left = classicModeButtonsMarginLeft*Screen.width;
		float top = classicModeButtonsMarginTop*Screen.height;
		float padding = classicModeButtonsPadding*Screen.width;
		float buttonHeight = classicModeButtonSize*Screen.height;

		// Places the back button one padding left of the grid, level with a third row. On a
		// 1000x600 screen: left 200, top 150, padding 50, size 90, giving x = 200 - 50 - 90 = 60
		// and y = 150 + 100 + 180 = 430.
		float x = left - padding - buttonHeight;
		float y = top + padding*2 + buttonHeight*2;

		return new Rect (x, y, buttonHeight, buttonHeight);	

	}
	
	/// <summary>
	/// Until the tutorial is done the label is dimmed to at most 0.4 alpha. Taking the smaller
	/// value keeps any transition fade, so a fade alpha of 0.8 becomes 0.4 and 0.2 stays 0.2.
	/// GUI.color alpha and the skin are restored afterwards so later items are not affected.
	/// </summary>
	public virtual void DrawClassicModeButton () {
		GUISkin tmpSkin = GUI.skin;
	
		float alpha = GUI.color.a;
		float classicAlpha = isTutorialDone ? alpha: Mathf.Min (0.4F, alpha);
		Color tmp = GUI.color;
		tmp.a = classicAlpha;
		GUI.color = tmp;
	
		GUI.skin = isClassicModeButtonHover ? menuHoverOptionSkin : menuOptionSkin;
		GUI.Label (classicModeRect, classicModeText);
		GUI.skin = tmpSkin;
	
		tmp = GUI.color;
		tmp.a = alpha;
		GUI.color = tmp;
	}
	

	/// <summary>
	/// Uses the same x, width and height as the classic item and sits one margin below it. With the
	/// 1000x600 example: 300 + 60 + 6 = 366.
	/// </summary>
	public virtual Rect ComputeEndlessModeRect () {
		float top;
		
		if(settings.IsTabletOrDesktopComputer)
			top = classicModeRect.y+classicModeRect.height + endlessModeTopMargin*Screen.height;
		else
			top = classicModeRect.y+classicModeRect.height + endlessModeIPhoneTopMargin*Screen.height;
	
		
		return new Rect (classicModeRect.x, top, classicModeRect.width, classicModeRect.height);	
	}

	/// <summary>
	/// Same dimming and restore pattern as the classic button, because endless mode is also locked
	/// until the tutorial is done.
	/// </summary>
	public virtual void DrawEndlessModeButton () {
		GUISkin tmpSkin = GUI.skin;
	
		float alpha = GUI.color.a;
		float endlessAlpha = isTutorialDone ? alpha: Mathf.Min (0.4F, alpha);
		Color tmp = GUI.color;
		tmp.a = endlessAlpha;
		GUI.color = tmp;
	
		GUI.skin = isEndlessModeButtonHover ? menuHoverOptionSkin : menuOptionSkin;
		GUI.Label (endlessModeRect, endlessModeText);
		GUI.skin = tmpSkin;
	
		tmp = GUI.color;
		tmp.a = alpha;
		GUI.color = tmp;
	}
	

	/// <summary>
	/// Stacks under endless mode. Like the later rows, it copies the classic item's x, width and
	/// height.
	/// </summary>
	public virtual Rect ComputeTutorialRect () {
		float top;
		if(settings.IsTabletOrDesktopComputer)
			top = endlessModeRect.y+endlessModeRect.height + tutorialModeTopMargin*Screen.height;
		else
			top = endlessModeRect.y+endlessModeRect.height + tutorialModeIPhoneTopMargin*Screen.height;
		
		return new Rect (classicModeRect.x, top, classicModeRect.width, classicModeRect.height);	
	}	
	
	/// <summary>
	/// The tutorial item is never dimmed, since it is the one item offered before the tutorial is
	/// done.
	/// </summary>
	public virtual void DrawTutorialButton () {
		GUISkin tmpSkin = GUI.skin;
		
		GUI.skin = isTutorialButtonHover ? menuHoverOptionSkin : menuOptionSkin;
		GUI.Label (tutorialRect, tutorialModeText);
		GUI.skin = tmpSkin;
	}
	
	/// <summary>
	/// Stacks under the tutorial item.
	/// </summary>
	public virtual Rect ComputeAchievementsRect () {
		float top;
		if(settings.IsTabletOrDesktopComputer)
			top = tutorialRect.y+tutorialRect.height + achievementsTopMargin*Screen.height;
		else
			top = tutorialRect.y+tutorialRect.height + achievementsIPhoneTopMargin*Screen.height;
		
		return new Rect (classicModeRect.x, top, classicModeRect.width, classicModeRect.height);	
	}	
	
	public virtual void DrawAchievementsButton () {
		GUISkin tmpSkin = GUI.skin;
		
		GUI.skin = isAchievementsButtonHover ? menuHoverOptionSkin : menuOptionSkin;
		GUI.Label (achievementsRect, achievementsText);
		GUI.skin = tmpSkin;
	}	

	/// <summary>
	/// Stacks under achievements.
	/// </summary>
	public virtual Rect ComputeScoresRect () {
		float top;
		if(settings.IsTabletOrDesktopComputer)
			top = achievementsRect.y+achievementsRect.height + scoresTopMargin*Screen.height;
		else
			top = achievementsRect.y+achievementsRect.height + scoresIPhoneTopMargin*Screen.height;
		
		return new Rect (classicModeRect.x, top, classicModeRect.width, classicModeRect.height);	
	}	
	
	public virtual void DrawScoresButton () {
		GUISkin tmpSkin = GUI.skin;
		
		GUI.skin = isScoresButtonHover ? menuHoverOptionSkin : menuOptionSkin;
		GUI.Label (scoresRect, scoresText);
		GUI.skin = tmpSkin;
	}	

	/// <summary>
	/// Anchored to the bottom rather than stacked. With the 1000x600 example: left 10 and top 0.99
	/// * 600 - 60 = 534.
	/// </summary>
	public virtual Rect ComputeOtherAppsRect () {
		
		float left = otherAppsLeftMargin*Screen.width;
		float top = otherAppsTopMargin*Screen.height-classicModeRect.height;
		return new Rect (left, top, classicModeRect.width, classicModeRect.height);	
	}	

	public virtual void DrawOtherAppsButton () {
		GUISkin tmpSkin = GUI.skin;
		
		GUI.skin = isOtherAppsButtonHover ? menuHoverOptionSkin : menuOptionSkin;
		GUI.Label (otherAppsRect, otherAppsText);
		GUI.skin = tmpSkin;
	}	

	/// <summary>
	/// Stacks under the tutorial item using the achievements margins, so it sits where an
	/// achievements row would go.
	/// </summary>
	public virtual Rect ComputeSettingsRect () {
		float top;
		if(settings.IsTabletOrDesktopComputer)
			top = tutorialRect.y+tutorialRect.height + achievementsTopMargin*Screen.height;
		else
			top = tutorialRect.y+tutorialRect.height + achievementsIPhoneTopMargin*Screen.height;
		
		return new Rect (classicModeRect.x, top, classicModeRect.width, classicModeRect.height);	
	}
	
	
	/// <summary>
	/// Draws the menu item that opens the settings sheet; its rect comes from ComputeSettingsRect.
	/// </summary>
	public virtual void DrawOptionsButton () {
		GUISkin tmpSkin = GUI.skin;
		GUI.skin = isOptionsButtonHover ? menuHoverOptionSkin : menuOptionSkin;
		GUI.Label (settingsRect, optionsText);
		GUI.skin = tmpSkin;
	}	

	/// <summary>
	/// Value cells are right-aligned in a column. On a 1000x600 tablet: top 150, right 100, padding
	/// 30, width 200, height 60, so x = 1000 - 100 - 200 = 700, and position 3 gives y = 150 + 90 *
	/// 2 = 330.
	/// </summary>
	public virtual Rect ComputeSettingsValueOption (int position)
	{
		float top = settingsMarginTop*Screen.height;
		float right = settingsMarginRight*Screen.width;
		
		float padding;
		if(settings.IsTabletOrDesktopComputer)
			padding = settingsVerticalPadding*Screen.height;
		else
			padding = settingsIPhoneVerticalPadding*Screen.height;
		
		float width = settingsValueWidth*Screen.width;
		float height = settingsHeight*Screen.height;

		float x = Screen.width - right - width;
		float y = top + (height + padding) * (position-1);
		return new Rect (x, y, width, height);	
	}

	/// <summary>
	/// Reuses the value cell's row so key and value stay aligned; with the example above the key
	/// cell starts at x = 700 - 200 = 500.
	/// </summary>
	public virtual Rect ComputeSettingsKeyOption (int position)
	{
		Rect valueRect = ComputeSettingsValueOption (position);
		float width = settingsKeyWidth*Screen.width;
		float x = valueRect.x - width;
		return new Rect (x, valueRect.y, width, valueRect.height);
	}

	/// <summary>
	/// Placed from the bottom-left corner. On a 1000x600 screen: size 90, left 100, top = 600 - (60
	/// + 90) = 450.
	/// </summary>
	public virtual Rect ComputeSettingsBackRect ()
	{
		float padding = settingsVerticalPadding*Screen.height*4;
		float buttonSize = classicModeButtonSize*Screen.height;
		float left = settingsBackIPhonePosition.x*Screen.width;
		float top = Screen.height - (settingsBackIPhonePosition.y*Screen.height + buttonSize);
		return new Rect (left, top, buttonSize, buttonSize);	
	}

	/// <summary>
	/// Rebuilds every displayed value from GeneralSettings, so the sheet always shows stored values
	/// rather than tracking its own copy.
	/// </summary>
	public virtual void UpdateSettingsValueStrings ()
	{
		settingsBloodValue = settings.IsRedBloodEnabled ? settingsRedBloodText :  settingsGreenBloodText;
		settingsAudioValue = !settings.IsAudioEnabled ? settingsOffText :  settingsOnText;
		settingsMusicValue = !settings.IsMusicEnabled ? settingsOffText :  settingsOnText;
		settingsLeftHandedValue = !settings.IsLeftHandedEnabled ? settingsOffText :  settingsOnText;
		settingsBeginnerModeValue = !settings.IsBeginnerModeEnabled ? settingsOffText :  settingsOnText;
	}

	/// <summary>
	/// Each toggle flips the stored flag first and then refreshes the labels, so the label shown
	/// matches the new stored value.
	/// </summary>
	public virtual void ToggleBloodSetting ()
	{
		settings.IsRedBloodEnabled = !settings.IsRedBloodEnabled;
		UpdateSettingsValueStrings ();
	}

	/// <summary>
	/// Also updates shellSound's mute flag so the change is heard at once; the tap sound for this
	/// toggle plays before the flag is flipped.
	/// </summary>
	public virtual void ToggleAudioSetting ()
	{
		settings.IsAudioEnabled = !settings.IsAudioEnabled;
		shellSound.mute = !settings.IsAudioEnabled;
		UpdateSettingsValueStrings ();
	}

	/// <summary>
	/// Mutes or unmutes the component's own AudioSource straight away, as Awake does at startup.
	/// </summary>
	public virtual void ToggleMusicSetting ()
	{
		settings.IsMusicEnabled = !settings.IsMusicEnabled;
		audio.mute = !settings.IsMusicEnabled;
		UpdateSettingsValueStrings ();
	}

	/// <summary>
	/// Only the stored flag and its label change here; nothing else in this menu reads the
	/// left-handed setting.
	/// </summary>
	public virtual void ToggleLeftHandedSetting ()
	{
		settings.IsLeftHandedEnabled = !settings.IsLeftHandedEnabled;
		UpdateSettingsValueStrings ();
	}

	/// <summary>
	/// Only the stored flag and its label change here; nothing else in this menu reads beginner
	/// mode.
	/// </summary>
	public virtual void ToggleBeginnerModeSetting ()
	{
		settings.IsBeginnerModeEnabled = !settings.IsBeginnerModeEnabled;
		UpdateSettingsValueStrings ();
	}

	/// <summary>
	/// Draws the settings sheet as labels only; taps are handled in Update. The skin in use on
	/// entry is restored at the end.
	/// </summary>
	public virtual void DrawSettingSheet ()
	{
		GUISkin tmpSkin = GUI.skin;

		GUI.skin = settingsKeySkin;
		GUI.Label (settingsBloodKeyRect, settingsBloodText);
		GUI.Label (settingsAudioKeyRect, settingsAudioText);
		GUI.Label (settingsMusicKeyRect, settingsMusicText);
		GUI.Label (settingsLeftHandedKeyRect, settingsLeftHandedText);
		GUI.Label (settingsPadSensitivityKeyRect, settingsPadSensitivityText);
		GUI.Label (settingsBeginnerModeKeyRect, settingsBeginnerModeText);

		// Each value cell switches to the hover skin while a finger is on it, giving press
		// feedback.
		GUI.skin = isSettingsBloodOptionHover ? settingsValueHoverSkin : settingsValueSkin;
		GUI.Label (settingsBloodValueRect, settingsBloodValue);

		GUI.skin = isSettingsAudioOptionHover ? settingsValueHoverSkin : settingsValueSkin;
		GUI.Label (settingsAudioValueRect, settingsAudioValue);

		GUI.skin = isSettingsMusicOptionHover ? settingsValueHoverSkin : settingsValueSkin;
		GUI.Label (settingsMusicValueRect, settingsMusicValue);

		GUI.skin = isSettingsLeftHandedOptionHover ? settingsValueHoverSkin : settingsValueSkin;
		GUI.Label (settingsLeftHandedValueRect, settingsLeftHandedValue);

		GUI.skin = isSettingsBeginnerModeOptionHover ? settingsValueHoverSkin : settingsValueSkin;
		GUI.Label (settingsBeginnerModeValueRect, settingsBeginnerModeValue);
		
		// Credits uses the main-menu item skins rather than the value skins.
		GUI.skin = isSettingsCreditsHover ? menuHoverOptionSkin : menuOptionSkin;
		GUI.Label (settingsCreditsRect, settingsCreditsText);

		// At this point GUI.skin is the credits skin, so these lines resize that skin's slider
		// styles. Track and thumb heights are two thirds of the row height, for example 40 pixels
		// for a 60-pixel row.
		GUI.skin.horizontalSlider.fixedHeight = settingsPadSensitivityValueRect.height*2/3;
		GUI.skin.horizontalSliderThumb.fixedHeight = settingsPadSensitivityValueRect.height*2/3;
		GUI.skin.horizontalSliderThumb.fixedWidth = settingsPadSensitivityValueRect.height*2/3;
		// The slider returns the dragged value each frame, kept between 0.5 and 1.5. It only lives
		// in this field until OnDestroy saves it.
		settingsPadSensitivityValue = GUI.HorizontalSlider (settingsPadSensitivityValueRect, settingsPadSensitivityValue, 0.5f, 1.5f);		

		GUI.skin = tmpSkin;
	}

	/// <summary>
	/// Scrolls the web title left by webTitleSpeed screen-widths per second, so a screen-wide strip
	/// loops every ten seconds. When it has moved more than its width off screen it wraps back by
	/// one width, so -1005 becomes -5 on a 1000-wide rect.
	/// </summary>
	public virtual void DrawTitle () {
		// Draw title
		if (webTitleRect.x < -webTitleRect.width)
			webTitleRect.x = webTitleRect.width+webTitleRect.x;
		GUI.DrawTexture (webTitleRect, webTitleImage);
		webTitleRect.x -= Time.deltaTime * webTitleSpeed * Screen.width;
		
		// Duplicates
		Rect duplicated = new Rect (webTitleRect.x + webTitleRect.width, webTitleRect.y, webTitleRect.width, webTitleRect.height);
		// The second copy sits right after the first, so the strip has no gap while the first copy
		// slides off the left edge.
		GUI.DrawTexture (duplicated, webTitleImage);
		
		// The static title is drawn last so it lies over the scrolling strip.
		GUI.DrawTexture (titleRect, titleImage);
	}

	/// <summary>
	/// Reports whether any touch that has not ended this frame is inside the rect, which is used
	/// for hover and pressed looks. Canceled touches still count, because only Ended is left out.
	/// </summary>
	public static bool isTouchIn (Rect where) {
		foreach (Touch touch in Input.touches) {
			// Touch positions count y from the bottom of the screen while GUI rects count from the
			// top, so y is flipped before the test.
			Vector2 fingerPos = new Vector2(touch.position.x, Screen.height - touch.position.y);
			bool fingerDown = touch.phase != TouchPhase.Ended;
			if (fingerDown && where.Contains (fingerPos)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reports whether a touch ended inside the rect this frame; this is what counts as a tap. The
	/// finger must lift inside the rect, so sliding out before release cancels the tap.
	/// </summary>
	public static bool isUpTouchIn (Rect where) {
		foreach (Touch touch in Input.touches) {
			Vector2 fingerPos = new Vector2(touch.position.x, Screen.height - touch.position.y);
			if (touch.phase == TouchPhase.Ended && where.Contains (fingerPos)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Escape, which is also the Android back key, quits from any state.
	/// </summary>
	public virtual void Update () {
		if (Input.GetKeyUp (KeyCode.Escape)) {
			Application.Quit();
		}

		// There is no Transition case, so touches are ignored while a fade is running.
		switch (currentState) {
		case State.Main:
			// Menu items animations
		
			isClassicModeButtonHover = isTouchIn (classicModeRect) && isTutorialDone;
			// Endless and classic hovers also need isTutorialDone, matching their dimmed look.
			isEndlessModeButtonHover = isTouchIn (endlessModeRect) && isTutorialDone;
			isTutorialButtonHover = isTouchIn (tutorialRect);
			isAchievementsButtonHover = isTouchIn (achievementsRect);
			isScoresButtonHover = isTouchIn (scoresRect);
			isOptionsButtonHover = isTouchIn (settingsRect);
			isOtherAppsButtonHover = isTouchIn (otherAppsRect);
		
			// Only the first matching released tap in this order acts in a frame. Endless and
			// tutorial load their scenes at once; classic and settings play the shell sound and
			// fade to their sheet.
			if (isUpTouchIn (endlessModeRect) && isTutorialDone) {
				Application.LoadLevel ("EndlessMode");
			} else if (isUpTouchIn (classicModeRect) && isTutorialDone) {
				shellSound.Play ();
				StartTransition (State.Classic);
			} else if (isUpTouchIn (tutorialRect)) {
				Application.LoadLevel ("Tutorial");
			} else if (isUpTouchIn (settingsRect)) {
				shellSound.Play ();
				StartTransition (State.Settings);
			}
			break;
		case State.Classic:
		
			// Back to main menu
			isClassicModeBackButtonHover = isTouchIn (classicModeBackRect);
			// The back tap only starts a transition; level buttons are still updated this frame.
			if (isUpTouchIn (classicModeBackRect)) {
				shellSound.Play ();
				StartTransition (State.Main);
			} 
		
			// Lets the level buttons handle their own touches while this sheet is active.
			ClassicLevelButton.OnUpdate ();
		
			break;
		case State.Settings:

			// The settings back rect is recomputed from the current screen size each frame rather
			// than cached.
			isClassicModeBackButtonHover = isTouchIn (ComputeSettingsBackRect ());
			isSettingsAudioOptionHover = isTouchIn (settingsAudioValueRect);
			isSettingsBloodOptionHover = isTouchIn (settingsBloodValueRect);
			isSettingsCreditsHover = isTouchIn (settingsCreditsRect);
			isSettingsMusicOptionHover = isTouchIn (settingsMusicValueRect);
			isSettingsLeftHandedOptionHover = isTouchIn (settingsLeftHandedValueRect);
			isSettingsBeginnerModeOptionHover = isTouchIn (settingsBeginnerModeValueRect);

			// Back to main menu
			if (isUpTouchIn (ComputeSettingsBackRect ())) {
				shellSound.Play ();
				StartTransition (State.Main);
			} else if (isUpTouchIn (settingsBloodValueRect)) {
				shellSound.Play ();
				ToggleBloodSetting ();
			} else if (isUpTouchIn (settingsAudioValueRect)) {
				shellSound.Play ();
				ToggleAudioSetting ();
			} else if (isUpTouchIn (settingsMusicValueRect)) {
				shellSound.Play ();
				ToggleMusicSetting ();
			} else if (isUpTouchIn (settingsLeftHandedValueRect)) {
				shellSound.Play ();
				ToggleLeftHandedSetting ();
			} else if (isUpTouchIn (settingsBeginnerModeValueRect)) {
				shellSound.Play ();
				ToggleBeginnerModeSetting ();
			} else if (isUpTouchIn (settingsCreditsRect)) {
				if (Debug.isDebugBuild)
					PlayerPrefs.DeleteAll ();
				Application.LoadLevel ("Credits");
			}
			break;
		}
	}

	/// <summary>
	/// Remembers the current state as the one to fade out. Calling it during a running transition
	/// would record State.Transition as the source.
	/// </summary>
	public virtual void StartTransition (State state) {
		fromState = currentState;
		toState = state;
		currentState = State.Transition;
		transitionTimestamp = Time.time;
	}

	/// <summary>
	/// Called from DrawGUI while in the Transition state, so the switch happens on the first GUI
	/// pass at or after transitionDelay seconds.
	/// </summary>
	public virtual void UpdateTransition () {
		if (Time.time - transitionTimestamp >= transitionDelay) {
			currentState = toState;
		}
	}

	/// <summary>
	/// Draws one sheet per state; Transition calls it again for both the from and to states. Main
	/// does not draw the achievements, scores or other-apps items even though their rects exist.
	/// </summary>
	public virtual void DrawGUI (State state) {
		switch (state) {
		case State.Main:
			DrawClassicModeButton ();
			DrawEndlessModeButton ();
			DrawTutorialButton ();
			DrawOptionsButton ();
			break;
		case State.Classic:
			ClassicLevelButton.OnGUIDraw ();
			DrawBackButton (ComputeClassicModeBackRect ());
			break;
		case State.Settings:
			DrawBackButton (ComputeSettingsBackRect ());
			DrawSettingSheet ();
			break;
		case State.Transition:
			// ratio goes from 0 to 1 across transitionDelay. At 0.25 s of 0.5 s both sheets draw
			// at alpha 0.5, while the outgoing sheet fades as the incoming one appears.
			float alpha = GUI.color.a;
			float ratio = (Time.time - transitionTimestamp) / transitionDelay;
			// Draw first state
			float fromAlpha = 1 - ratio;
			Color tmp = GUI.color;
			tmp.a = fromAlpha;
			GUI.color = tmp;
			DrawGUI (this.fromState);
			// Draw last state
			tmp = GUI.color;
			tmp.a = ratio;
			GUI.color = tmp;
			DrawGUI (this.toState);
		
			tmp = GUI.color;
			tmp.a = alpha;
			GUI.color = tmp;
			// The original alpha is restored before the state may switch, so drawing after this is
			// not left faded.
			UpdateTransition ();
			break;
		}
	}

	/// <summary>
	/// The title is drawn first in each GUI pass, so the current sheet appears over it.
	/// </summary>
	public virtual void OnGUI () {
		DrawTitle ();
		DrawGUI (currentState);
	}
}
