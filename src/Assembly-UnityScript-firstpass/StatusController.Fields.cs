/*
 * Declares the fields of the player's status controller. Public fields are serialized by Unity, so
 * their working values come from the scene, the prefab or the Inspector rather than from C#
 * defaults. Private fields are not serialized and start at 0, false or null until code assigns
 * them. Unity matches saved values to public fields by name, so renaming or retyping one drops the
 * values already stored in scenes and prefabs. The nested enums are used from outside as
 * StatusController.Position and StatusController.Direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class StatusController
{
	/// <summary>
	/// Members are numbered 0 to 3 in the order listed, so reordering them changes any number
	/// stored or cast from them.
	/// </summary>
	public enum Position
	{
		Top,
		Right,
		Bottom,
		Left
	}

	/// <summary>
	/// Right and Left share names with Position's members but are a different type, so the two
	/// enums need qualified names where both are in scope.
	/// </summary>
	public enum Direction
	{
		Forward,
		Right,
		Backward,
		Left
	}

	// Health
	public float health;
	public float maxHealth;

	// Notifications
	public float hudNotificationHeight;
	public float hudNotificationMaxScale;
	public float hudNotificationMaxMove;
	public float hudNotificationHideLapse;
	public float hudNotificationLapse;
	public float hudNotificationShowLapse;
	public GUISkin hudNotificationSkin;
	/// <summary>
	/// No initializer here, so the list is null until code creates it.
	/// </summary>
	private List<string> notifications;
	private bool isNewNotification;
	private bool isShowingNotification;
	private float notificationTimestamp;
	/// <summary>
	/// Private rects start as all zeros.
	/// </summary>
	private Rect hudNotificationRect;

	// Shoot button
	public float hudShootButtonSize;
	public float hudShootButtonIPhoneScalingFactor;
	public float hudShootButtonDisabledAlpha;
	public Texture hudShootButtonTexture;
	public Texture hudShootButtonPressedTexture;
	private Rect hudShootButtonRect;

	// Ammo
	public float hudAmmoSize;
	public float hudAmmoIPhoneScalingFactor;
	public float hudAmmoMarginLeft;
	public float hudAmmoBarHeight;
	public float hudAmmoBarWidth;
	public float hudAmmoBarIPhoneScalingFactor;
	public float hudAmmoBarMarginLeft;
	public Texture hudAmmoTexture;
	public Texture hudNoAmmoTexture;
	public Texture hudAmmoBarTexture;
	private Rect hudAmmoRect;

	// Health bar
	public float hudHealthSize;
	public float hudHealthIPhoneScalingFactor;
	public float hudHealthMarginLeft;
	public float hudHealthBarHeight;
	public float hudHealthBarWidth;
	public float hudHealthBarIPhoneScalingFactor;
	public float hudHealthBarMarginLeft;
	public Texture hudHealthTexture;
	public Texture hudHealthBarTexture;
	private Rect hudHealthRect;

	// Blood and flash
	public float hudBloodHeight;
	public float hudBloodWidth;
	public float hudBloodLifetime;
	public Texture hudBloodTexture;
	public Texture hudGreenBloodTexture;
	public float hudFlashLifetime;
	/// <summary>
	/// Kept under this exact name: the Inspector link to its texture is stored by field name.
	/// </summary>
	public Texture hudFlahsTexture;
	private float hudBloodTopAlpha;
	private float hudBloodRightAlpha;
	private float hudBloodBottomAlpha;
	private float hudBloodLeftAlpha;
	private float hudFlashAlpha;

	// View pad
	public float hudViewPadSize;
	public float hudViewPadIPhoneSize;
	public float hudViewPadStickSize;
	public float hudViewPadStickIPhoneSize;
	public Texture hudViewPadTexture;
	public Texture hudViewPadStickTexture;
	/// <summary>
	/// A Vector2 is serializable, so both components are set per scene or prefab.
	/// </summary>
	public Vector2 deadZone;
	private Rect hudViewPadRect;
	private Rect hudViewPadStickRect;
	private bool drawViewPad;
	private bool updateViewPad;

	// Death
	public float deadViewZAngleDiff;
	public float deadViewXAngleDiff;
	public float deadViewAngularSpeed;
	/// <summary>
	/// Like hudFlahsTexture, this name is what saved values are keyed by.
	/// </summary>
	public float deadSlowdownLaspe;
	public float deadStartSlowdownScale;
	public float deadOverlayAlpha;
	public Texture deadHudOverlay;
	public Texture winHudOverlay;

	// Score
	public float hudScoreTopHeaderMargin;
	public float hudScoreTopContentMargin;
	public float hudScoreTopContentIPhoneMargin;
	public float hudScoreVerticalContentMargin;
	public float hudScoreHeaderHeight;
	public float hudScoreContentIPadHeight;
	public float hudScoreContentIPhoneHeight;
	public float hudScoreButtonsDelay;
	public float hudScoreIPhoneScalingFactor;
	public float hudScoreHeight;
	public float hudScoreMarginRight;
	public float hudScoreWidth;
	public float hudScoreTextPaddingRight;
	public GUISkin hudScoreSkin;
	public GUISkin hudScoreLeftSkin;
	public GUISkin hudScoreRightSkin;
	public Texture hudScoreTexture;
	private Rect hudScoreRect;
	private bool showScoreButtons;

	// Weapons selector
	public float hudSelectArrowHideAtSwipeRatio;
	public float hudSelectArrowMarginLeft;
	public float hudSelectArrowMarginTop;
	public float hudSelectArrowSize;
	public float hudSelectDisabledAlpha;
	public float hudSelectedThumbnailSize;
	public float hudSelectedThumbnailSwipeRatio;
	public float hudSelectSwipeSize;
	public float hudSelectThreshold;
	public float hudUnselectedThumbnailMargin;
	public float hudUnselectedThumbnailSize;
	public Texture hudSelectAKThumbnail;
	public Texture hudSelectMGThumbnail;
	public Texture hudSelectBZThumbnail;
	public Texture hudSelectButtonTexture;
	public Texture hudSelectButtonPressedTexture;
	public Texture hudSelectLeftArrowTexture;
	public Texture hudSelectRightArrowTexture;
	private Rect hudSelectButtonRect;
	private bool isSelectButtonPressed;
	private bool lastSelectState;
	private float lastSelectProgress;
	private bool areArrowsHidden;
	private Vector2 swipeOrigin;

	// Radar
	public float hudRadarSize;
	public float hudRadarRealSizePercentage;
	public float hudRadarTopMargin;
	public bool hudRadarEnabled;
	public float hudRadarPointSize;
	public float hudRadarPlayerViewSize;
	public Texture hudRadarTexture;
	public Texture hudRadarPointTexture;
	public Texture hudRadarPlayerViewTexture;
	private Rect hudRadarRect;
	private Rect hudRadarPlayerViewRect;
	private float hudRadarPlayerViewAngle;
	/// <summary>
	/// A non-generic list: its items come out as object and must be cast when read, and it stays
	/// null until code creates it.
	/// </summary>
	private ArrayList hudRadarPointRects;

	// Pause
	public float hudPauseButtonSize;
	public float hudPauseButtonIPhoneSize;
	public float hudPauseButtonMargin;
	public float hudPauseControlButtonsSize;
	public float hudPauseControlButtonsMargin;
	public Texture hudPauseButtonTexture;
	public Texture hudPauseButtonPressedTexture;
	public Texture hudPauseOverlayTexture;
	public Texture hudHomeButtonTexture;
	public Texture hudHomeButtonPressedTexture;
	public Texture hudRestartButtonTexture;
	public Texture hudRestartButtonPressedTexture;
	public Texture hudResumeButtonTexture;
	public Texture hudResumeButtonPressedTexture;
	private Rect hudPauseButtonRect;
	private Rect hudResumeButtonRect;
	private bool isPauseButtonPressed;
	private bool isHomeButtonPressed;
	private bool isRestartButtonPressed;
	private bool isResumeButtonPressed;

	// What the level shows
	public bool showShootButton;
	public bool showWeaponsSelector;
	public bool showStatusBars;
	public bool showScoreHud;

	// Survival time
	public bool hudSurviveTimeEnabled;
	public float hudSurviveTimeHeight;
	public float hudSurviveMarginLeft;
	/// <summary>
	/// An unassigned skin reference is null.
	/// </summary>
	public GUISkin hudSurviveTimeSkin;

	// The level
	public int levelNumber;
	public bool levelIsEndless;
	public bool levelIsSurvival;
	public string nextLevel;
	/// <summary>
	/// Public counters start at 0 unless a scene or prefab stores another value.
	/// PrivateBehaviour.Die reports through ReportPrivateKill, ReportFlyingKill and Scores on this
	/// class.
	/// </summary>
	public int score;
	public int privateKills;
	public int flyingKills;
	public int tanksDestroyed;
	public int shellsDestroyed;
	/// <summary>
	/// Private flags start false on every new instance.
	/// </summary>
	private bool died;
	private bool won;
	private bool noAmmo;
	private bool timePlayedEventSent;

	// Components and services
	public GameObject weaponsObject;
	/// <summary>
	/// Private component and service references are not serialized, so each stays null until code
	/// looks it up or creates it.
	/// </summary>
	private GeneralSettings settings;
	private RevMob revmob;
	private bool revMobAdShown;
	private bool revMobAdFinished;
	private StatsController stats;
	private ViewController view;
	private WeaponsController weapons;
	private FontManager fonts;
	private LevelController level;
	private L18n l18n;

	// Texts
	private string textHealed;
	private string textWin;
	private string textGameover;
	private string textScore;
	private string textHighScore;
	private string textTimePlayed;
	private string textHighTime;
	private string textHitFactor;
	private string textFlying;
	private string textShells;
	private string textPrivates;
	private string textTanks;
	private string textAKAmmo;
	private string textMGAmmo;
	private string textBZAmmo;
	private string textLevel;
	private string textNoAmmo;
	private string textAskForReviewTitle;
	private string textAskForReviewDescription;
}
