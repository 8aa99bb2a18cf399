/*
 * Declares the main menu's fields. A State value tracks which sheet is showing: the main list, the
 * classic level grid or settings, with a timed transition between them. For each sheet there are
 * public layout values, skins and textures, private localized texts, rects and hover flags, and
 * the settings sheet also has display values. When the menu scene is built, Scenes sets only some
 * of the layout floats and Art fills the null textures and skins with named placeholders.
 */
using UnityEngine;

public partial class MainMenuController
{
	/// <summary>
	/// Transition is kept apart from the three sheets, and fromState and toState record the two
	/// ends of a transition.
	/// </summary>
	public enum State
	{
		None,
		Main,
		Classic,
		Settings,
		Transition
	}

	private GeneralSettings settings;
	private L18n l18n;
	private FontManager fonts;
	private RevMob revmob;
	/// <summary>
	/// Scenes sets this to the AudioSource on the menu's ShellSound child object.
	/// </summary>
	public AudioSource shellSound;
	/// <summary>
	/// Scenes sets this to a prefab that carries a GA component.
	/// </summary>
	public GameObject gameAnalyticsPrefab;
	private bool isTutorialDone;

	// States
	private State currentState;
	private State fromState;
	private State toState;
	/// <summary>
	/// The transition's length and the time it began, both in seconds, as measured elsewhere in the
	/// class.
	/// </summary>
	public float transitionDelay;
	private float transitionTimestamp;

	// Title
	public Texture titleImage;
	public Texture webTitleImage;
	public float titleHeight;
	public float webTitleSpeed;
	public float webTitleHeight;
	private Rect titleRect;
	private Rect webTitleRect;

	// Main menu
	public GUISkin menuOptionSkin;
	public GUISkin menuHoverOptionSkin;
	public float classicModeTopMargin;
	public float classicModeIPhoneTopMargin;
	public float classicModeLeftMargin;
	public float classicModeHeight;
	public float endlessModeTopMargin;
	public float endlessModeIPhoneTopMargin;
	public float tutorialModeTopMargin;
	public float tutorialModeIPhoneTopMargin;
	public float achievementsTopMargin;
	public float achievementsIPhoneTopMargin;
	public float scoresTopMargin;
	public float scoresIPhoneTopMargin;
	public float optionsTopMargin;
	public float optionsIPhoneTopMargin;
	public float otherAppsLeftMargin;
	public float otherAppsTopMargin;
	private Rect classicModeRect;
	private Rect endlessModeRect;
	private Rect tutorialRect;
	private Rect achievementsRect;
	private Rect scoresRect;
	private Rect settingsRect;
	private Rect otherAppsRect;
	private string classicModeText;
	private string endlessModeText;
	private string tutorialModeText;
	private string achievementsText;
	private string scoresText;
	private string optionsText;
	private string otherAppsText;
	private bool isClassicModeButtonHover;
	private bool isEndlessModeButtonHover;
	private bool isTutorialButtonHover;
	private bool isAchievementsButtonHover;
	private bool isScoresButtonHover;
	private bool isOptionsButtonHover;
	private bool isOtherAppsButtonHover;

	// Classic mode sheet
	public Texture backButtonTexture;
	public Texture backButtonPressedTexture;
	public Texture classicModeButtonTexture;
	public Texture classicModePressedButtonTexture;
	public Texture classicModeButtonsStarNotAchievedTexture;
	public Texture classicModeButtonsStarAchievedTexture;
	public GUISkin classicModeButtonsSkin;
	public GUISkin classicModeButtonsPressedSkin;
	public float classicModeButtonSize;
	public float classicModeButtonsMarginTop;
	public float classicModeButtonsMarginLeft;
	public float classicModeButtonsPadding;
	public int classicModeButtonsRowItems;
	/// <summary>
	/// Scenes sets the star size to 0.04 and both star margins to 0.005.
	/// </summary>
	public float classicModeButtonsStarSize;
	public float classicModeButtonsStarTopMargin;
	public float classicModeButtonsStarLeftMargin;
	/// <summary>
	/// Unlike the star size and margins, Scenes computes this padding as 0.045 times Screen.height,
	/// so a 480-pixel-high screen gives 21.6.
	/// </summary>
	public float classicModeButtonsStarPadding;
	private Rect classicModeBackRect;
	private bool isClassicModeBackButtonHover;

	// Settings sheet
	public GUISkin settingsKeySkin;
	public GUISkin settingsValueSkin;
	public GUISkin settingsValueHoverSkin;
	/// <summary>
	/// Scenes sets this to 0.08.
	/// </summary>
	public float settingsHeight;
	public float settingsKeyWidth;
	public float settingsMarginRight;
	public float settingsMarginTop;
	public float settingsValueWidth;
	/// <summary>
	/// Scenes sets this and settingsIPhoneVerticalPadding to the same value, 0.01.
	/// </summary>
	public float settingsVerticalPadding;
	public Vector2 settingsBackIPhonePosition;
	public float settingsIPhoneVerticalPadding;
	public float settingsPadSensitivitySliderLeftMargin;
	public float settingsPadSensitivitySliderTopMargin;
	public float settingsPadSensitivitySliderWidthAdjustment;
	/// <summary>
	/// Holds the pad sensitivity as a float, while the other settings keep their value as text.
	/// </summary>
	private float settingsPadSensitivityValue;
	private string settingsOnText;
	private string settingsOffText;
	private string settingsRedBloodText;
	private string settingsGreenBloodText;
	private string settingsBloodText;
	private string settingsAudioText;
	private string settingsMusicText;
	private string settingsLeftHandedText;
	private string settingsPadSensitivityText;
	private string settingsBeginnerModeText;
	private string settingsCreditsText;
	/// <summary>
	/// Holds the value texts shown beside each settings key.
	/// </summary>
	private string settingsBloodValue;
	private string settingsAudioValue;
	private string settingsMusicValue;
	private string settingsLeftHandedValue;
	private string settingsBeginnerModeValue;
	/// <summary>
	/// Each setting has a key rect and a value rect, and credits has a single rect.
	/// </summary>
	private Rect settingsBloodKeyRect;
	private Rect settingsBloodValueRect;
	private Rect settingsAudioKeyRect;
	private Rect settingsAudioValueRect;
	private Rect settingsMusicKeyRect;
	private Rect settingsMusicValueRect;
	private Rect settingsLeftHandedKeyRect;
	private Rect settingsLeftHandedValueRect;
	private Rect settingsPadSensitivityKeyRect;
	private Rect settingsPadSensitivityValueRect;
	private Rect settingsBeginnerModeKeyRect;
	private Rect settingsBeginnerModeValueRect;
	private Rect settingsCreditsRect;
	private bool isSettingsBloodOptionHover;
	private bool isSettingsAudioOptionHover;
	private bool isSettingsMusicOptionHover;
	private bool isSettingsLeftHandedOptionHover;
	private bool isSettingsBeginnerModeOptionHover;
	private bool isSettingsCreditsHover;
}
