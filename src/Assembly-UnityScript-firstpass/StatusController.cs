/*
 * Runs the player's side of a level: health, damage and death, ammo, score, swipe-based weapon
 * switching, radar, queued notifications, the pause menu and the end-of-level score screen, all
 * drawn with immediate-mode GUI. Awake looks up the sibling controllers and caches most HUD rects.
 * Those rects depend on each other, so the shoot button rect must exist before the select button
 * rect, and the select button rect before the ammo and health rects. Each frame, Update reads
 * touches and keys, pauses or resumes by setting Time.timeScale, advances notifications, swipe
 * selection and radar points; OnGUI then draws from the rects and flags Update left.
 * Time.timeScale also serves as the pause flag: zero means paused, and many checks read it. Die
 * and Win each act once: they set died, stop all coroutines, disable weapons and view, and start
 * the slowdown and the staggered score text, after which Update and OnGUI only serve the
 * end-screen buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public partial class StatusController : MonoBehaviour
{
	/// <summary>
	/// Most sizes set here are fractions, later multiplied by Screen.width, Screen.height or the
	/// view's bottom margin region height; the IPhone variants replace or scale them when the
	/// device is not a tablet or desktop computer.
	/// </summary>
	public StatusController()
	{
		health = 100f;
		maxHealth = 150f;
		hudNotificationHeight = 0.2f;
		hudNotificationMaxScale = 8;
		hudNotificationMaxMove = 0.5f;
		hudNotificationHideLapse = 2;
		hudNotificationLapse = 3;
		hudNotificationShowLapse = 2;
		hudShootButtonSize = 0.95f;
		hudShootButtonIPhoneScalingFactor = 1.1f;
		hudShootButtonDisabledAlpha = 0.4f;
		hudAmmoSize = 0.45f;
		hudAmmoIPhoneScalingFactor = 1.1f;
		hudAmmoMarginLeft = 0.1f;
		hudAmmoBarHeight = 0.075f;
		hudAmmoBarWidth = 0.2f;
		hudAmmoBarIPhoneScalingFactor = 1.1f;
		hudAmmoBarMarginLeft = 0.01f;
		hudHealthSize = 0.45f;
		hudHealthIPhoneScalingFactor = 1.1f;
		hudHealthMarginLeft = 0.1f;
		hudHealthBarHeight = 0.075f;
		hudHealthBarWidth = 0.2f;
		hudHealthBarIPhoneScalingFactor = 1.1f;
		hudHealthBarMarginLeft = 0.01f;
		hudBloodHeight = 0.2f;
		hudBloodWidth = 0.1f;
		hudBloodLifetime = 1f;
		hudFlashLifetime = 1.5f;
		hudViewPadSize = 0.95f;
		hudViewPadIPhoneSize = 1.4f;
		hudViewPadStickSize = 0.5f;
		hudViewPadStickIPhoneSize = 0.73f;
		// Per-axis pixel threshold in DrawHUDViewPadAndStick: a finger offset from the pad centre
		// smaller than this on an axis gives zero movement on that axis.
		deadZone = new Vector2(25, 25);
		deadViewZAngleDiff = 30;
		deadViewXAngleDiff = 45;
		deadViewAngularSpeed = 2;
		// Slowdown divides the starting scale by this to get its decay factor: 0.8 / 3 ≈ 0.27
		// subtracted per unit of elapsed Time.time.
		deadSlowdownLaspe = 3;
		deadStartSlowdownScale = 0.8f;
		deadOverlayAlpha = 0.6f;
		hudScoreTopHeaderMargin = 0.1f;
		hudScoreTopContentMargin = 0.05f;
		hudScoreTopContentIPhoneMargin = 0.04f;
		hudScoreVerticalContentMargin = 0.025f;
		hudScoreHeaderHeight = 0.09f;
		hudScoreContentIPadHeight = 0.05f;
		hudScoreContentIPhoneHeight = 0.06f;
		// Seconds TextCoroutine waits after the last score row before it sets showScoreButtons.
		hudScoreButtonsDelay = 4;
		hudScoreIPhoneScalingFactor = 1.1f;
		hudScoreHeight = 0.2f;
		hudScoreMarginRight = 0.1f;
		hudScoreWidth = 0.2f;
		hudScoreTextPaddingRight = 0.05f;
		hudSelectArrowHideAtSwipeRatio = 0.25f;
		hudSelectArrowMarginLeft = -0.5f;
		hudSelectArrowMarginTop = -0.5f;
		hudSelectArrowSize = 0.75f;
		hudSelectDisabledAlpha = 0.4f;
		hudSelectedThumbnailSize = 0.75f;
		hudSelectedThumbnailSwipeRatio = 0.25f;
		hudSelectSwipeSize = 1;
		hudSelectThreshold = 0.9f;
		hudUnselectedThumbnailMargin = 0.1f;
		hudUnselectedThumbnailSize = 0.25f;
		hudRadarSize = 0.95f;
		hudRadarRealSizePercentage = 0.8f;
		hudRadarTopMargin = 0.1f;
		hudRadarEnabled = true;
		hudRadarPointSize = 0.95f;
		hudRadarPlayerViewSize = 0.95f;
		hudPauseButtonSize = 0.05f;
		hudPauseButtonIPhoneSize = 0.08f;
		hudPauseButtonMargin = 0.01f;
		hudPauseControlButtonsSize = 0.1f;
		hudPauseControlButtonsMargin = 0.05f;
		showShootButton = true;
		showWeaponsSelector = true;
		showStatusBars = true;
		showScoreHud = true;
		hudSurviveTimeHeight = 0.1f;
		hudSurviveMarginLeft = 0.05f;
		// Fetched in the constructor so Awake, Start and the ad coroutine can read it.
		settings = GeneralSettings.GetInstance();
		// FIFO of pending messages; only the head is shown, and UpdateNotifications removes it
		// when its time runs out.
		notifications = new List<string>();
		// Starts true so the first queued message gets its timestamp on the first
		// UpdateNotifications call.
		isNewNotification = true;
	}

	public virtual void Awake()
	{
		// Resets the shared Text list before TextCoroutine can add score rows to it.
		Text.Init();
		hudRadarPointRects = new ArrayList();
		revmob = RevMob.Start(settings.revMobAppIDs, "Player");
		// Only the first AudioSource found is muted or unmuted, following the music setting.
		AudioSource audioSource = (AudioSource)UnityEngine.Object.FindObjectOfType(typeof(AudioSource));
		audioSource.mute = !settings.IsMusicEnabled;
		// Volume is reset because Slowdown lowers AudioListener.volume after a death or win.
		AudioListener.volume = 1;
		stats = (StatsController)GetComponent(typeof(StatsController));
		view = (ViewController)GetComponent(typeof(ViewController));
		weapons = (WeaponsController)weaponsObject.GetComponent(typeof(WeaponsController));
		fonts = (FontManager)GetComponent(typeof(FontManager));
		// Takes the first LevelController in the scene, so at least one must exist.
		level = ((LevelController[])UnityEngine.Object.FindObjectsOfType(typeof(LevelController)))[0];
		// With red blood off, the green texture replaces the red one for every blood strip drawn
		// later.
		hudBloodTexture = !settings.IsRedBloodEnabled ? hudGreenBloodTexture : hudBloodTexture;
		if (settings.IsRedBloodEnabled)
		{
			hudNotificationSkin.label.font = fonts.bigFont;
		}
		hudNotificationSkin.label.font = fonts.bigFont;
		hudScoreLeftSkin.label.font = fonts.littleFont;
		hudScoreRightSkin.label.font = fonts.littleFont;
		hudSurviveTimeSkin.label.font = fonts.bigFont;
		hudScoreSkin.label.font = fonts.littleFont;
		// Order matters: the select rect is built from hudShootButtonRect, and the ammo and health
		// rects are built from hudSelectButtonRect.
		hudNotificationRect = ComputeHUDNotificationRect();
		hudShootButtonRect = ComputeHUDShootButtonRect();
		hudSelectButtonRect = ComputeHUDSelectButtonRect();
		hudAmmoRect = ComputeHUDAmmoRect();
		hudHealthRect = ComputeHUDHealthRect();
		hudScoreRect = ComputeHUDScoreRect();
		hudPauseButtonRect = ComputeHUDPauseButtonRect();
		// Computed here while won is still false, so it holds the centred pause-menu position; the
		// win screen calls ComputeHUDRightPauseControlButtonRect directly instead.
		hudResumeButtonRect = ComputeHUDRightPauseControlButtonRect();
		hudRadarRect = ComputeHUDRadarRect();
		// The pad starts at the origin; DrawHUDViewPadAndStick moves it under the finger when
		// updateViewPad is set.
		hudViewPadRect = ComputeHUDViewPadRect(0, 0);
		l18n = (L18n)GetComponent(typeof(L18n));
		textHealed = l18n.Get("Healed!");
		textWin = l18n.Get("Mission Accomplished");
		textGameover = l18n.Get("Game Over");
		textScore = l18n.Get("Score :");
		textHighScore = l18n.Get("(HIGH SCORE!)");
		textTimePlayed = l18n.Get("Time played :");
		textHighTime = l18n.Get("(NEW HIGHEST SURVIVAL TIME!)");
		textHitFactor = l18n.Get("Accuracy :");
		textFlying = l18n.Get("Kills in the air :");
		textShells = l18n.Get("Grenades destroyed :");
		textPrivates = l18n.Get("Soldiers killed :");
		textTanks = l18n.Get("Tanks destroyed :");
		textAKAmmo = l18n.Get("AK ammo loaded!");
		textMGAmmo = l18n.Get("MG ammo loaded!");
		textBZAmmo = l18n.Get("BZ ammo loaded!");
		textLevel = l18n.Get("Level");
		textNoAmmo = l18n.Get("No Ammo");
		textAskForReviewTitle = l18n.Get("Do you like this game?");
		textAskForReviewDescription = l18n.Get("Please review the game if you do!");
		// Restores normal speed, since a previous scene may have left time paused or slowed.
		Time.timeScale = 1;
	}

	public virtual void Start()
	{
		// Update sets this flag just before it leaves the score screen, so the ad is tried once at
		// the start of the next scene; clearing it prevents a repeat.
		if (settings.shouldShowRevMobAd)
		{
			StartCoroutine_Auto(showAdAndPauseIfShown());
			settings.shouldShowRevMobAd = false;
		}
	}

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
	}

	public virtual L18n getL18n()
	{
		return l18n;
	}

	/// <summary>
	/// Ad SDK callback; revMobAdShown makes showAdAndPauseIfShown freeze the game while the ad is
	/// up.
	/// </summary>
	public virtual void AdDidReceive(object adUnitType)
	{
		Debug.Log("[RevMob Sample App - JavaScript] Ad did received");
		revMobAdShown = true;
	}

	public virtual void AdDidFail(object adUnitType)
	{
		// A failed, clicked or closed ad sets revMobAdFinished, which ends the wait loop in
		// showAdAndPauseIfShown and restores time.
		Debug.Log("[RevMob Sample App - JavaScript] Ad did not received");
		revMobAdFinished = true;
	}

	public virtual void UserClickedInTheAd(object adUnitType)
	{
		Debug.Log("[RevMob Sample App - JavaScript] Ad clicked");
		revMobAdFinished = true;
	}

	public virtual void UserClosedTheAd(object adUnitType)
	{
		Debug.Log("[RevMob Sample App - JavaScript] Ad closed");
		revMobAdFinished = true;
	}

	public virtual void Notify(string message)
	{
		// Messages are shown one at a time in arrival order; duplicates are shown again.
		notifications.Add(message);
	}

	/// <summary>
	/// Runs only while time is not paused. Each message gets its timestamp on the first call after
	/// it reaches the head. It is removed once its lifetime has passed, and the next one gets its
	/// timestamp on the following call. Time.time is scaled, so a slowed game also stretches a
	/// message's lifetime.
	/// </summary>
	public virtual void UpdateNotifications()
	{
		if (notifications.Count > 0)
		{
			isShowingNotification = true;
			if (isNewNotification)
			{
				isNewNotification = false;
				notificationTimestamp = Time.time;
			}
			else
			{
				// With the defaults, 2 + 2 + 3 = 7 seconds; with another message waiting, 7 / 1.75
				// = 4 seconds, so the head is cut short during its steady phase.
				float maxTime = hudNotificationShowLapse + hudNotificationHideLapse + hudNotificationLapse;
				if (notifications.Count >= 2)
				{
					maxTime /= 1.75f;
				}
				// The negated less-than also removes the message when elapsed time equals maxTime
				// exactly.
				if (!(Time.time - notificationTimestamp < maxTime))
				{
					notifications.RemoveAt(0);
					isNewNotification = true;
					// Hidden for the frame between removal and the next message's timestamp.
					isShowingNotification = false;
				}
			}
		}
		else
		{
			isShowingNotification = false;
			isNewNotification = true;
		}
	}

	public virtual Rect ComputeHUDNotificationRect()
	{
		float notificationRealWidth = UnityEngine.Screen.width;
		float notificationRealHeight = hudNotificationHeight * UnityEngine.Screen.height;
		return new Rect(0, 0, notificationRealWidth, notificationRealHeight);
	}

	/// <summary>
	/// Draws the head message in three phases of delta since its timestamp: zoom-in with fade-in,
	/// steady, and fade-out. The global GUI skin, matrix and alpha are saved first and restored at
	/// the end, because they affect everything drawn afterwards in OnGUI.
	/// </summary>
	public virtual void DrawNotifications()
	{
		float delta = Time.time - notificationTimestamp;
		GUISkin priorSkin = GUI.skin;
		float opacity = 0;
		float priorAlpha = GUI.color.a;
		Matrix4x4 priorMatrix = GUI.matrix;
		GUI.skin = hudNotificationSkin;
		string notification;
		if (isShowingNotification)
		{
			notification = notifications[0];
			// Phase one, the first hudNotificationShowLapse seconds. At delta 0.5 with the
			// defaults, opacity is 0.75, scale is max(8 × 0.75, 1) = 6, and alpha is 0.25; the
			// text shrinks toward normal size as it becomes opaque.
			if (!(delta > hudNotificationShowLapse))
			{
				opacity = 1 - delta / hudNotificationShowLapse;
				Vector2 p = new Vector2(hudNotificationRect.x + hudNotificationRect.width / 2, hudNotificationRect.y + hudNotificationRect.height / 2);
				float scale = Mathf.Max(hudNotificationMaxScale * opacity, 1);
				// The scale is applied around the rect centre, so the text grows from the middle
				// of the banner rather than from its corner.
				GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), p);
				Color color = GUI.color;
				color.a = 1 - opacity;
				GUI.color = color;
				GUI.Label(hudNotificationRect, notification);
			}
			else if (!(delta >= hudNotificationShowLapse + hudNotificationLapse))
			{
				// Phase two: fully visible until showLapse + lapse, which is 5 seconds with the
				// defaults.
				GUI.Label(hudNotificationRect, notification);
			}
			else
			{
				// Phase three also divides by the show lapse: at delta 6, opacity is (6 − 5) / 2 =
				// 0.5, and it reaches fully transparent at 7 seconds, when UpdateNotifications
				// removes the message.
				opacity = (delta - (hudNotificationShowLapse + hudNotificationLapse)) / hudNotificationShowLapse;
				Color color = GUI.color;
				color.a = 1 - opacity;
				GUI.color = color;
				GUI.Label(hudNotificationRect, notification);
			}
		}
		GUI.skin = priorSkin;
		GUI.matrix = priorMatrix;
		Color restoredColor = GUI.color;
		restoredColor.a = priorAlpha;
		GUI.color = restoredColor;
	}

	/// <summary>
	/// Every write goes through the setter, so any path that drops health to 0 or below calls Die;
	/// Die ignores repeat calls.
	/// </summary>
	public virtual float currentHealth
	{
		get
		{
			return health;
		}
		set
		{
			health = value;
			if (!(health > 0))
			{
				Die();
			}
		}
	}

	public virtual void Heal(float points)
	{
		// Capped at maxHealth. The message appends the amount, e.g. healing 25 shows the localized
		// healed text followed by " (+25 HP)".
		currentHealth = Mathf.Min(currentHealth + points, maxHealth);
		Notify(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(textHealed, " (+"), points), " HP)"));
	}

	/// <summary>
	/// Square icon sized from the bottom margin region. Right-handed, it sits just right of the
	/// select button. Left-handed, it is placed left of the button, with room for the icon, a
	/// full-length bar, the bar gap and the margin. Its top is aligned with the select button's
	/// top.
	/// </summary>
	public virtual Rect ComputeHUDHealthRect()
	{
		hudShootButtonRect = !RuntimeServices.EqualityOperator(hudShootButtonRect, null) ? hudShootButtonRect : ComputeHUDAmmoRect();
		float regionSize = view.bottomMarginRegionSize * UnityEngine.Screen.height;
		float w = regionSize * hudHealthSize;
		if (!settings.IsTabletOrDesktopComputer)
		{
			w *= hudHealthIPhoneScalingFactor;
		}
		int x = 0;
		float scaledBarWidth;
		if (settings.IsLeftHandedEnabled)
		{
			scaledBarWidth = hudHealthBarWidth * UnityEngine.Screen.width;
			if (!settings.IsTabletOrDesktopComputer)
			{
				scaledBarWidth *= hudHealthBarIPhoneScalingFactor;
			}
			// Subtracts icon width, bar width, bar gap and margin from the select button's left
			// edge, so icon and bar end just before the button.
			x = (int)(hudSelectButtonRect.x - w - scaledBarWidth - hudAmmoBarMarginLeft * UnityEngine.Screen.width - UnityEngine.Screen.width * hudHealthMarginLeft);
		}
		else
		{
			x = (int)(hudSelectButtonRect.x + hudSelectButtonRect.width + UnityEngine.Screen.width * hudHealthMarginLeft);
		}
		float y = hudSelectButtonRect.y;
		return new Rect(x, y, w, w);
	}

	/// <summary>
	/// Rebuilt every OnGUI call because its width follows current health. E.g. on a 1000 px wide
	/// tablet, 75 of 150 health gives 0.2 × 1000 × 0.5 = 100 px; on a phone both sides are scaled
	/// by 1.1.
	/// </summary>
	public virtual Rect ComputeHUDHealthBarRect()
	{
		hudHealthRect = !RuntimeServices.EqualityOperator(hudHealthRect, null) ? hudHealthRect : ComputeHUDHealthRect();
		float regionSize = view.bottomMarginRegionSize * UnityEngine.Screen.height;
		float barWidth = hudHealthBarWidth * UnityEngine.Screen.width * (currentHealth / maxHealth);
		float barHeight = hudHealthBarHeight * regionSize;
		if (!settings.IsTabletOrDesktopComputer)
		{
			barWidth *= hudHealthBarIPhoneScalingFactor;
			barHeight *= hudHealthBarIPhoneScalingFactor;
		}
		// Placed after the icon with the ammo bar's gap, and centred vertically on the icon.
		float x = hudHealthRect.x + hudHealthRect.width + hudAmmoBarMarginLeft * UnityEngine.Screen.width;
		float y = hudHealthRect.y + hudHealthRect.height / 2 - barHeight / 2;
		return new Rect(x, y, barWidth, barHeight);
	}

	/// <summary>
	/// Draws one blood strip along the given edge at the given alpha. Right and Left build a rect
	/// whose width is the screen height, then rotate the GUI matrix ±90° around a screen corner so
	/// the strip lies along a vertical edge. Bottom rotates the top strip 180° about the screen
	/// centre. Matrix and alpha are restored afterwards.
	/// </summary>
	public virtual void DrawHUDBloodAt(Position position, float alpha)
	{
		Rect rect = new Rect();
		Matrix4x4 priorMatrix = GUI.matrix;
		float priorAlpha = GUI.color.a;
		if (position == Position.Top)
		{
			rect = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height * hudBloodHeight);
		}
		else if (position == Position.Right)
		{
			rect = new Rect(UnityEngine.Screen.width - UnityEngine.Screen.height, UnityEngine.Screen.height, UnityEngine.Screen.height, UnityEngine.Screen.width * hudBloodWidth);
			GUIUtility.RotateAroundPivot(90, new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height));
		}
		else if (position == Position.Bottom)
		{
			rect = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height * hudBloodHeight);
			GUIUtility.RotateAroundPivot(180, new Vector2(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2));
		}
		else if (position == Position.Left)
		{
			rect = new Rect(0, UnityEngine.Screen.height, UnityEngine.Screen.height, UnityEngine.Screen.width * hudBloodWidth);
			GUIUtility.RotateAroundPivot(-90, new Vector2(0, UnityEngine.Screen.height));
		}
		Color color = GUI.color;
		color.a = alpha;
		GUI.color = color;
		GUI.DrawTexture(rect, hudBloodTexture);
		GUI.matrix = priorMatrix;
		color = GUI.color;
		color.a = priorAlpha;
		GUI.color = color;
	}

	/// <summary>
	/// Each strip fades on its own: its alpha drops by deltaTime / hudBloodLifetime each time it is
	/// drawn, so with a lifetime of 1 second a fresh strip at alpha 1 fades in about one second of
	/// scaled time.
	/// </summary>
	public virtual void DrawHUDBlood()
	{
		if (!(hudBloodTopAlpha <= 0))
		{
			DrawHUDBloodAt(Position.Top, hudBloodTopAlpha);
			hudBloodTopAlpha -= Time.deltaTime / hudBloodLifetime;
		}
		if (!(hudBloodRightAlpha <= 0))
		{
			DrawHUDBloodAt(Position.Right, hudBloodRightAlpha);
			hudBloodRightAlpha -= Time.deltaTime / hudBloodLifetime;
		}
		if (!(hudBloodBottomAlpha <= 0))
		{
			DrawHUDBloodAt(Position.Bottom, hudBloodBottomAlpha);
			hudBloodBottomAlpha -= Time.deltaTime / hudBloodLifetime;
		}
		if (!(hudBloodLeftAlpha <= 0))
		{
			DrawHUDBloodAt(Position.Left, hudBloodLeftAlpha);
			hudBloodLeftAlpha -= Time.deltaTime / hudBloodLifetime;
		}
	}

	/// <summary>
	/// Full-screen flash set by ApplyExplosiveDamage, faded the same way over hudFlashLifetime (1.5
	/// seconds by default).
	/// </summary>
	public virtual void DrawHUDFlash()
	{
		if (!(hudFlashAlpha <= 0))
		{
			float priorAlpha = GUI.color.a;
			Color color = GUI.color;
			color.a = hudFlashAlpha;
			GUI.color = color;
			GUI.DrawTexture(new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), hudFlahsTexture);
			hudFlashAlpha -= Time.deltaTime / hudFlashLifetime;
			color = GUI.color;
			color.a = priorAlpha;
			GUI.color = color;
		}
	}

	/// <summary>
	/// Turns the source's position into a side. The angle between a look rotation built from the
	/// source's world x and z and the player's rotation gives 0..180. It is mirrored to 360 minus
	/// that value when the source is on the local left (x &lt; 0), giving 0..360. Buckets: up to 45
	/// or from 315 is Forward, 45..135 is Right, 135..225 is Backward, otherwise Left. E.g. an
	/// angle of 90 on the left side becomes 270, which is Left.
	/// </summary>
	public virtual Direction DamageTakenFrom(Vector3 source)
	{
		Vector3 relativeSource = transform.InverseTransformPoint(source);
		float damagedAngle = Quaternion.Angle(Quaternion.LookRotation(new Vector3(source.x, 0, source.z)), transform.rotation);
		damagedAngle = relativeSource.x < 0 ? 360 - damagedAngle : damagedAngle;
		return !(damagedAngle <= 45 || !(damagedAngle < 315)) ? !(!(damagedAngle < 45) && !(damagedAngle > 135)) ? !(!(damagedAngle < 135) && !(damagedAngle > 225)) ? Direction.Left : Direction.Backward : Direction.Right : Direction.Forward;
	}

	public virtual void ApplyDamage(float damage, Vector3 source)
	{
		// Clamped at 0; reaching 0 triggers Die through the setter.
		currentHealth = Mathf.Max(currentHealth - damage, 0);
		Direction from = DamageTakenFrom(source);
		// Hits from the front and from behind both light the top and bottom strips; side hits
		// light only their own edge.
		if (from == Direction.Forward)
		{
			hudBloodTopAlpha = 1f;
			hudBloodBottomAlpha = 1f;
		}
		else if (from == Direction.Right)
		{
			hudBloodRightAlpha = 1f;
		}
		else if (from == Direction.Backward)
		{
			hudBloodTopAlpha = 1f;
			hudBloodBottomAlpha = 1f;
		}
		else if (from == Direction.Left)
		{
			hudBloodLeftAlpha = 1f;
		}
	}

	/// <summary>
	/// An explosion carries no direction, so all four strips and the full-screen flash are set.
	/// </summary>
	public virtual void ApplyExplosiveDamage(float damage)
	{
		currentHealth = Mathf.Max(currentHealth - damage, 0);
		hudBloodBottomAlpha = 1f;
		hudBloodLeftAlpha = 1f;
		hudBloodRightAlpha = 1f;
		hudBloodTopAlpha = 1f;
		hudFlashAlpha = 1f;
	}

	public virtual bool isDied
	{
		get
		{
			return died;
		}
	}

	public virtual bool isAWin
	{
		get
		{
			return won;
		}
	}

	/// <summary>
	/// Runs once per level; died blocks repeats from the health setter and the no-ammo timeout.
	/// </summary>
	public virtual void Die()
	{
		if (!died)
		{
			died = true;
			float timePlayedAtDeath = Time.timeSinceLevelLoad;
			stats.ReportTimePlayed(timePlayedAtDeath);
			stats.CheckSoldierKillsAchievements();
			// Dying before stats.looserTime seconds of level time grants that achievement.
			if (!(timePlayedAtDeath >= stats.looserTime))
			{
				stats.ReportLooserAchievement();
			}
			bool highScore = false;
			bool highTime = false;
			// Set even for tutorials and before the events are sent; it stops OnDestroy from
			// sending the time-played event a second time.
			timePlayedEventSent = true;
			if (!level.IsTutorial)
			{
				if (!levelIsEndless)
				{
					GA_Design.NewEvent("TimePlayed:Classic", timePlayedAtDeath);
				}
				else
				{
					GA_Design.NewEvent("TimePlayed:Endless", timePlayedAtDeath);
					// High-score and high-time results only exist for endless levels;
					// TextCoroutine uses them to add the record labels.
					highScore = stats.ReportMyEndlessScore(score);
					highTime = stats.ReportMyEndlessTime(timePlayedAtDeath);
				}
			}
			weapons.Disable();
			view.Disable();
			// Stops any pending NoMoreAmmoCoroutine or ad coroutine before the death sequence
			// starts, so none can act after death.
			StopAllCoroutines();
			StartCoroutine_Auto(Slowdown());
			StartCoroutine_Auto(DieCoroutine());
			StartCoroutine_Auto(TextCoroutine(highScore, highTime));
		}
	}

	public virtual void UpdateBestReachedLevel(int lvl)
	{
		// Stores the level after the one just won and never lowers the stored value: winning level
		// 3 makes it at least 4.
		settings.MaxLevelReached = Mathf.Max(settings.MaxLevelReached, lvl + 1);
	}

	/// <summary>
	/// The int parameter hides the level field inside this method, so every comparison here uses
	/// the passed number, not the LevelController.
	/// </summary>
	public virtual void Win(string nextlvl, int level)
	{
		if (!died && !won)
		{
			bool highScore = stats.ReportMyScore(levelNumber, score);
			// Requires health exactly equal to maxHealth.
			if (health == maxHealth)
			{
				if (level == stats.healthyBuddyLevel)
				{
					stats.ReportHealthyBuddyAchievement();
				}
				if (level == stats.untouchableLevel)
				{
					stats.ReportUntouchableAchievement();
				}
				if (level == stats.steelLevel)
				{
					stats.ReportSteelAchievement();
				}
			}
			// Strictly above shooterRatio or sniperRatio earns those achievements; strictly below
			// peacemakerRatio earns the other.
			if (!(weapons.hitRatio <= stats.shooterRatio))
			{
				stats.ReportShooterAchievement();
			}
			if (!(weapons.hitRatio <= stats.sniperRatio))
			{
				stats.ReportSniperAchievement();
			}
			if (!(weapons.hitRatio >= stats.peacemakerRatio))
			{
				stats.ReportPeacemakerAchievement();
			}
			stats.ReportTimePlayed(Time.timeSinceLevelLoad);
			stats.CheckSoldierKillsAchievements();
			// Multiplied after the score is reported; TextCoroutine shows it back as score / 10
			// followed by " x 10".
			score *= 10;
			UpdateBestReachedLevel(level);
			nextLevel = nextlvl;
			// Setting died as well makes Update and OnGUI take their end-of-level branches. No
			// camera death animation is started for a win.
			died = won = true;
			weapons.Disable();
			view.Disable();
			StopAllCoroutines();
			StartCoroutine_Auto(Slowdown());
			// The record flags are passed as false here, so a win never shows the record labels
			// even when ReportMyScore returned true.
			StartCoroutine_Auto(TextCoroutine(false, false));
		}
	}

	public virtual void alertButtonClicked(string text)
	{
		// Any label other than exactly "Cancel" counts as accepting the review request.
		if (text == "Cancel")
		{
			settings.AskForReviewOkPressed = false;
		}
		else
		{
			settings.AskForReviewOkPressed = true;
		}
	}

	/// <summary>
	/// Builds the end screen row by row. Each new Text adds an entry that Text.OnGUIDraw renders in
	/// OnGUI's end branch. currentY moves down by a margin and a row height per row, with short
	/// waits between rows for a staggered reveal.
	/// </summary>
	public virtual IEnumerator TextCoroutine(bool highScore, bool highTime)
	{
		string thisText = null;
		float currentY = 0;
		string endText = !isAWin ? textGameover : textWin;
		if (!levelIsEndless)
		{
			// Non-endless levels add the level number, e.g. the game-over text followed by "
			// (Level 3)" with the localized word.
			endText = RuntimeServices.op_Addition(endText, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" (", textLevel), " "), levelNumber), ")"));
		}
		if (noAmmo)
		{
			endText = RuntimeServices.op_Addition(endText, RuntimeServices.op_Addition(" - ", textNoAmmo));
		}
		new Text(hudNotificationSkin, new Rect(0, hudScoreTopHeaderMargin * UnityEngine.Screen.height, UnityEngine.Screen.width, hudScoreHeaderHeight * UnityEngine.Screen.height), 3, endText);
		currentY = hudScoreTopHeaderMargin * UnityEngine.Screen.height + hudScoreHeaderHeight * UnityEngine.Screen.height;
		yield return new WaitForSeconds(1);

		float scoreTopContentMargin = !settings.IsTabletOrDesktopComputer ? hudScoreTopContentIPhoneMargin : hudScoreTopContentMargin;
		float hudScoreContentHeight = hudScoreContentIPadHeight;
		currentY += scoreTopContentMargin * UnityEngine.Screen.height;
		new Text(hudScoreLeftSkin, new Rect(0, currentY, UnityEngine.Screen.width / 2, hudScoreContentHeight * UnityEngine.Screen.height), 0.5f, textScore);
		if (won)
		{
			// Undoes the ×10 from Win for display: a final score of 1230 shows "123 x 10".
			thisText = RuntimeServices.op_Addition(Mathf.Floor(score / 10).ToString(), " x 10");
		}
		else
		{
			thisText = score.ToString();
		}
		if (highScore)
		{
			thisText = RuntimeServices.op_Addition(RuntimeServices.op_Addition(thisText, "       "), textHighScore);
		}
		new Text(hudScoreRightSkin, new Rect(UnityEngine.Screen.width / 2, currentY, UnityEngine.Screen.width / 2, hudScoreContentHeight * UnityEngine.Screen.height), 0.75f, thisText);
		currentY += hudScoreContentHeight * UnityEngine.Screen.height;
		yield return new WaitForSeconds(0.15f);

		// The time row is left out only when a survival level was won.
		if (!levelIsSurvival || !won)
		{
			float mins = Mathf.Floor(Time.timeSinceLevelLoad / 60);
			float secs = Mathf.Floor(Time.timeSinceLevelLoad - mins * 60);
			// E.g. 125 seconds gives mins 2, secs 5, and the zero pad makes "2:05".
			string timstr = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(mins, ":"), secs >= 10 ? string.Empty : "0"), secs);
			currentY += hudScoreVerticalContentMargin * UnityEngine.Screen.height;
			new Text(hudScoreLeftSkin, new Rect(0, currentY, UnityEngine.Screen.width / 2, hudScoreContentHeight * UnityEngine.Screen.height), 0.5f, textTimePlayed);
			thisText = timstr;
			if (highTime)
			{
				thisText = RuntimeServices.op_Addition(RuntimeServices.op_Addition(thisText, "       "), textHighTime);
			}
			new Text(hudScoreRightSkin, new Rect(UnityEngine.Screen.width / 2, currentY, UnityEngine.Screen.width / 2, hudScoreContentHeight * UnityEngine.Screen.height), 0.75f, thisText);
			currentY += hudScoreContentHeight * UnityEngine.Screen.height;
			yield return new WaitForSeconds(0.15f);
		}

		// Hit ratio shown as a rounded percentage: 0.456 becomes "46 %".
		thisText = RuntimeServices.op_Addition(Mathf.Round(weapons.hitRatio * 100).ToString(), " %");
		currentY += hudScoreVerticalContentMargin * UnityEngine.Screen.height;
		new Text(hudScoreLeftSkin, new Rect(0, currentY, UnityEngine.Screen.width / 2, hudScoreContentHeight * UnityEngine.Screen.height), 0.5f, textHitFactor);
		new Text(hudScoreRightSkin, new Rect(UnityEngine.Screen.width / 2, currentY, UnityEngine.Screen.width / 2, hudScoreContentHeight * UnityEngine.Screen.height), 0.75f, thisText);
		currentY += hudScoreContentHeight * UnityEngine.Screen.height;
		yield return new WaitForSeconds(0.15f);

		currentY += hudScoreVerticalContentMargin * UnityEngine.Screen.height;
		new Text(hudScoreLeftSkin, new Rect(0, currentY, UnityEngine.Screen.width / 2, hudScoreContentHeight * UnityEngine.Screen.height), 0.5f, textShells);
		new Text(hudScoreRightSkin, new Rect(UnityEngine.Screen.width / 2, currentY, UnityEngine.Screen.width / 2, hudScoreContentHeight * UnityEngine.Screen.height), 0.75f, shellsDestroyed.ToString());
		currentY += hudScoreContentHeight * UnityEngine.Screen.height;
		yield return new WaitForSeconds(0.15f);

		currentY += hudScoreVerticalContentMargin * UnityEngine.Screen.height;
		new Text(hudScoreLeftSkin, new Rect(0, currentY, UnityEngine.Screen.width / 2, hudScoreContentHeight * UnityEngine.Screen.height), 0.5f, textFlying);
		new Text(hudScoreRightSkin, new Rect(UnityEngine.Screen.width / 2, currentY, UnityEngine.Screen.width / 2, hudScoreContentHeight * UnityEngine.Screen.height), 0.75f, flyingKills.ToString());
		currentY += hudScoreContentHeight * UnityEngine.Screen.height;
		yield return new WaitForSeconds(0.15f);

		currentY += hudScoreVerticalContentMargin * UnityEngine.Screen.height;
		new Text(hudScoreLeftSkin, new Rect(0, currentY, UnityEngine.Screen.width / 2, hudScoreContentHeight * UnityEngine.Screen.height), 0.5f, textPrivates);
		new Text(hudScoreRightSkin, new Rect(UnityEngine.Screen.width / 2, currentY, UnityEngine.Screen.width / 2, hudScoreContentHeight * UnityEngine.Screen.height), 0.75f, privateKills.ToString());
		currentY += hudScoreContentHeight * UnityEngine.Screen.height;
		yield return new WaitForSeconds(0.15f);

		// The tanks row appears only when at least one tank was destroyed.
		if (tanksDestroyed > 0)
		{
			currentY += hudScoreVerticalContentMargin * UnityEngine.Screen.height;
			new Text(hudScoreLeftSkin, new Rect(0, currentY, UnityEngine.Screen.width / 2, hudScoreContentHeight * UnityEngine.Screen.height), 0.5f, textTanks);
			new Text(hudScoreRightSkin, new Rect(UnityEngine.Screen.width / 2, currentY, UnityEngine.Screen.width / 2, hudScoreContentHeight * UnityEngine.Screen.height), 0.75f, tanksDestroyed.ToString());
			currentY += hudScoreContentHeight * UnityEngine.Screen.height;
			yield return new WaitForSeconds(0.15f);
		}
		yield return new WaitForSeconds(hudScoreButtonsDelay);
		// Lets Update react to the end-screen buttons and OnGUI draw them.
		showScoreButtons = true;
	}

	/// <summary>
	/// Starts time and volume at 0.8, then subtracts factor × elapsed Time.time each frame.
	/// Time.time is scaled, so each step shrinks as the scale drops. The loop ends once the scale
	/// is no longer above zero.
	/// </summary>
	public virtual IEnumerator Slowdown()
	{
		float factor = deadStartSlowdownScale / deadSlowdownLaspe;
		float timestamp = Time.time;
		Time.timeScale = deadStartSlowdownScale;
		AudioListener.volume = deadStartSlowdownScale;
		while (Time.timeScale > 0)
		{
			Time.timeScale -= factor * (Time.time - timestamp);
			AudioListener.volume -= factor * (Time.time - timestamp);
			timestamp = Time.time;
			yield return null;
		}
	}

	/// <summary>
	/// Death camera. A random sign rolls the view 30° either way on z, x is lowered by 45°, and the
	/// camera turns toward that target at deadViewAngularSpeed × deltaTime degrees per frame until
	/// within that many degrees of it.
	/// </summary>
	public virtual IEnumerator DieCoroutine()
	{
		Vector3 eulerSrc = transform.rotation.eulerAngles;
		float zAngle = eulerSrc.z + (UnityEngine.Random.value <= 0.5f ? -1 : 1) * deadViewZAngleDiff;
		float xAngle = eulerSrc.x - deadViewXAngleDiff;
		Quaternion target = Quaternion.Euler(xAngle, eulerSrc.y, zAngle);
		while (Quaternion.Angle(transform.rotation, target) > deadViewAngularSpeed)
		{
			transform.rotation = Quaternion.RotateTowards(transform.rotation, target, deadViewAngularSpeed * Time.deltaTime);
			yield return null;
		}
	}

	/// <summary>
	/// A weapon counts as empty when it is disabled or has zero ammo. When all three are empty, the
	/// timeout coroutine starts on every frame, and only the first instance acts because of its
	/// noAmmo guard. Any ammo clears noAmmo, which makes a waiting coroutine skip Die.
	/// </summary>
	public virtual void CheckAmmo()
	{
		if (!weapons.AKEnabled || weapons.AKEnabled && weapons.AKAmmo == 0)
		{
			if (!weapons.MGEnabled || weapons.MGEnabled && weapons.MGAmmo == 0)
			{
				if (!weapons.BZEnabled || weapons.BZEnabled && weapons.BZAmmo == 0)
				{
					StartCoroutine_Auto(NoMoreAmmoCoroutine());
					return;
				}
			}
		}
		noAmmo = false;
	}

	/// <summary>
	/// Gives a 10-second grace period in scaled time after the no-ammo message. Endless levels
	/// never start it.
	/// </summary>
	public virtual IEnumerator NoMoreAmmoCoroutine()
	{
		if (!noAmmo && !levelIsEndless)
		{
			noAmmo = true;
			Notify(textNoAmmo);
			yield return new WaitForSeconds(10);
			// Rechecked after the wait because LoadAmmo followed by CheckAmmo may have cleared the
			// flag.
			if (noAmmo)
			{
				Die();
			}
		}
	}

	public virtual void LoadAmmo(WeaponsController.WeaponType type, float ammo)
	{
		if (type == WeaponsController.WeaponType.AK)
		{
			// Each type is capped at its own maximum; the message shows the amount offered, e.g.
			// the AK text followed by " (+30)", even if the cap cut it.
			weapons.AKAmmo = Mathf.Min(weapons.AKAmmo + ammo, weapons.AKMaxAmmo);
			Notify(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(textAKAmmo, " (+"), ammo), ")"));
		}
		else if (type == WeaponsController.WeaponType.MG)
		{
			weapons.MGAmmo = Mathf.Min(weapons.MGAmmo + ammo, weapons.MGMaxAmmo);
			Notify(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(textMGAmmo, " (+"), ammo), ")"));
		}
		else if (type == WeaponsController.WeaponType.BZ)
		{
			weapons.BZAmmo = Mathf.Min(weapons.BZAmmo + ammo, weapons.BZMaxAmmo);
			Notify(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(textBZAmmo, " (+"), ammo), ")"));
		}
	}

	/// <summary>
	/// Same horizontal placement rules as the health icon, but bottom-aligned with the select
	/// button (y = button bottom − size). The two icons thus sit at the top and bottom of the
	/// button's height.
	/// </summary>
	public virtual Rect ComputeHUDAmmoRect()
	{
		hudShootButtonRect = !RuntimeServices.EqualityOperator(hudShootButtonRect, null) ? hudShootButtonRect : ComputeHUDAmmoRect();
		float regionSize = view.bottomMarginRegionSize * UnityEngine.Screen.height;
		float w = regionSize * hudAmmoSize;
		if (!settings.IsTabletOrDesktopComputer)
		{
			w *= hudAmmoIPhoneScalingFactor;
		}
		int x = 0;
		float scaledBarWidth;
		if (settings.IsLeftHandedEnabled)
		{
			scaledBarWidth = hudAmmoBarWidth * UnityEngine.Screen.width;
			if (!settings.IsTabletOrDesktopComputer)
			{
				scaledBarWidth *= hudAmmoBarIPhoneScalingFactor;
			}
			x = (int)(hudSelectButtonRect.x - w - scaledBarWidth - hudAmmoBarMarginLeft * UnityEngine.Screen.width - UnityEngine.Screen.width * hudAmmoMarginLeft);
		}
		else
		{
			x = (int)(hudSelectButtonRect.x + hudSelectButtonRect.width + UnityEngine.Screen.width * hudAmmoMarginLeft);
		}
		float y = hudSelectButtonRect.y + hudSelectButtonRect.height - w;
		return new Rect(x, y, w, w);
	}

	public virtual Rect ComputeHUDAmmoBarRect()
	{
		hudAmmoRect = !RuntimeServices.EqualityOperator(hudAmmoRect, null) ? hudAmmoRect : ComputeHUDAmmoRect();
		float regionSize = view.bottomMarginRegionSize * UnityEngine.Screen.height;
		// Width scales linearly with weapons.ammo; at 1 it equals the full 0.2 × screen width bar.
		float barWidth = hudAmmoBarWidth * UnityEngine.Screen.width * weapons.ammo;
		float barHeight = hudAmmoBarHeight * regionSize;
		if (!settings.IsTabletOrDesktopComputer)
		{
			barWidth *= hudAmmoBarIPhoneScalingFactor;
			barHeight *= hudAmmoBarIPhoneScalingFactor;
		}
		float x = hudAmmoRect.x + hudAmmoRect.width + hudAmmoBarMarginLeft * UnityEngine.Screen.width;
		float y = hudAmmoRect.y + hudAmmoRect.height / 2 - barHeight / 2;
		return new Rect(x, y, barWidth, barHeight);
	}

	/// <summary>
	/// Square pad sized from the bottom margin region; x and y are the top-left corner in GUI
	/// coordinates (y down).
	/// </summary>
	public virtual Rect ComputeHUDViewPadRect(float x, float y)
	{
		float regionSize = view.bottomMarginRegionSize * UnityEngine.Screen.height;
		float size;
		if (settings.IsTabletOrDesktopComputer)
		{
			size = regionSize * hudViewPadSize;
		}
		else
		{
			size = regionSize * hudViewPadIPhoneSize;
		}
		return new Rect(x, y, size, size);
	}

	public virtual Rect ComputeHUDViewPadStickRect(float x, float y)
	{
		float regionSize = view.bottomMarginRegionSize * UnityEngine.Screen.height;
		float size;
		if (settings.IsTabletOrDesktopComputer)
		{
			size = regionSize * hudViewPadStickSize;
		}
		else
		{
			size = regionSize * hudViewPadStickIPhoneSize;
		}
		return new Rect(x, y, size, size);
	}

	public virtual bool DrawViewPad
	{
		set
		{
			drawViewPad = value;
		}
	}

	public virtual bool UpdateViewPad
	{
		set
		{
			updateViewPad = value;
		}
	}

	public virtual Rect HudViewPadRect
	{
		get
		{
			return hudViewPadRect;
		}
	}

	/// <summary>
	/// Beginner-mode virtual stick. touchPosition uses screen coordinates with y up, and the code
	/// flips y with Screen.height − y to compare against GUI rects. A touch over the pause button
	/// returns at once and leaves MovementVector unchanged.
	/// </summary>
	public virtual void DrawHUDViewPadAndStick()
	{
		Vector3 touchPosition = view.touchPosition;
		Vector2 offset = new Vector2(touchPosition.x - hudViewPadRect.width / 2, touchPosition.y + hudViewPadRect.height / 2);
		Vector2 guiTouchPos = new Vector2(touchPosition.x, UnityEngine.Screen.height - touchPosition.y);
		if (hudPauseButtonRect.Contains(guiTouchPos))
		{
			return;
		}
		// The offset puts the pad's centre under the finger: top = Screen.height − (y + h/2) =
		// (Screen.height − y) − h/2. The flag is cleared so the pad stays put while the finger
		// moves.
		if (updateViewPad)
		{
			hudViewPadRect = ComputeHUDViewPadRect(offset.x, UnityEngine.Screen.height - offset.y);
			updateViewPad = false;
		}
		Vector2 increment = default(Vector2);
		Vector2 center = hudViewPadRect.center;
		float padRadius = hudViewPadRect.width / 2;
		// Inside the pad, the offset from the centre becomes the movement. An axis under 25 px of
		// offset is zeroed, and the stick is drawn under the finger.
		if (isContainedInCircle(touchPosition.x, UnityEngine.Screen.height - touchPosition.y, center.x, center.y, padRadius))
		{
			increment = new Vector2(touchPosition.x - center.x, UnityEngine.Screen.height - touchPosition.y - center.y);
			increment.x = !(!(increment.x >= deadZone.x) && !(increment.x <= -deadZone.x)) ? increment.x : 0;
			increment.y = !(!(increment.y >= deadZone.y) && !(increment.y <= -deadZone.y)) ? increment.y : 0;
			Vector2 stickOffset = new Vector2(touchPosition.x - hudViewPadStickRect.width / 2, touchPosition.y + hudViewPadStickRect.height / 2);
			hudViewPadStickRect = ComputeHUDViewPadStickRect(stickOffset.x, UnityEngine.Screen.height - stickOffset.y);
		}
		else
		{
			// Outside the pad, the direction is kept but the length is clamped to the radius, and
			// the stick sits on the rim. E.g. radius 100 with the finger 200 px right of centre
			// gives (100, 0).
			Vector2 clickToCenter = new Vector2(touchPosition.x - center.x, UnityEngine.Screen.height - touchPosition.y - center.y);
			float magnitude = clickToCenter.magnitude;
			increment = new Vector2(clickToCenter.x / magnitude * padRadius, clickToCenter.y / magnitude * padRadius);
			Vector2 stickRealCenter = new Vector2(center.x + increment.x, center.y + increment.y);
			hudViewPadStickRect = ComputeHUDViewPadStickRect(stickRealCenter.x - hudViewPadStickRect.width / 2, stickRealCenter.y - hudViewPadStickRect.height / 2);
		}
		// The y component is in GUI direction, so dragging downward on screen gives a positive y.
		view.MovementVector = increment;
		GUI.DrawTexture(hudViewPadRect, hudViewPadTexture);
		GUI.DrawTexture(hudViewPadStickRect, hudViewPadStickTexture);
	}

	public virtual Rect HudShootButtonRect
	{
		get
		{
			return hudShootButtonRect;
		}
	}

	/// <summary>
	/// The size includes the phone scaling factor, but the position uses the unscaled
	/// hudShootButtonSize. On a 1000 px wide screen the side margin is (1 − 0.95) × 1000 / 2 = 25
	/// px: right-handed x = 25, left-handed x = 1000 − 25 − region × 0.95.
	/// </summary>
	public virtual Rect ComputeHUDShootButtonRect()
	{
		float regionSize = view.bottomMarginRegionSize * UnityEngine.Screen.height;
		float scaleFactor = hudShootButtonSize;
		if (!settings.IsTabletOrDesktopComputer)
		{
			scaleFactor *= hudShootButtonIPhoneScalingFactor;
		}
		float size = regionSize * scaleFactor;
		float hMargin = (1 - hudShootButtonSize) * UnityEngine.Screen.width / 2;
		float x = !settings.IsLeftHandedEnabled ? hMargin : UnityEngine.Screen.width - hMargin - regionSize * hudShootButtonSize;
		float y = UnityEngine.Screen.height - (1 - hudShootButtonSize) * UnityEngine.Screen.height / 2 - regionSize * hudShootButtonSize;
		return new Rect(x, y, size, size);
	}

	/// <summary>
	/// True while any touch is over the button, not only new ones. It is false when paused or when
	/// weapon change is disabled; DrawHUDShootButton uses it to pick the pressed texture.
	/// </summary>
	public virtual bool isShootButtonPressed
	{
		get
		{
			if (Mathf.Approximately(Time.timeScale, 0))
			{
				return false;
			}
			if (weapons.isChangeWeaponEnabled)
			{
				Vector2 guiTouchPos = new Vector2();
				int i = 0;
				Touch[] touches = Input.touches;
				for (int j = touches.Length; i < j; i++)
				{
					Touch t = touches[i];
					guiTouchPos = new Vector2(t.position.x, UnityEngine.Screen.height - t.position.y);
					if (hudShootButtonRect.Contains(guiTouchPos))
					{
						return true;
					}
				}
				return false;
			}
			return false;
		}
	}

	/// <summary>
	/// Counts only touches whose phase is Began this frame, so holding a finger down reports true
	/// once. It is gated by showShootButton instead of the weapon-change flag.
	/// </summary>
	public virtual bool isShootButtonDown
	{
		get
		{
			if (Mathf.Approximately(Time.timeScale, 0) || !showShootButton)
			{
				return false;
			}
			Vector2 guiTouchPos = new Vector2();
			int i = 0;
			Touch[] touches = Input.touches;
			for (int j = touches.Length; i < j; i++)
			{
				Touch t = touches[i];
				guiTouchPos = new Vector2(t.position.x, UnityEngine.Screen.height - t.position.y);
				if (hudShootButtonRect.Contains(guiTouchPos) && touches[i].phase == TouchPhase.Began)
				{
					return true;
				}
			}
			return false;
		}
	}

	public virtual void DrawHUDShootButton()
	{
		if (showShootButton)
		{
			// Shown dimmed to hudShootButtonDisabledAlpha when weapon change is off or ammo is 0
			// or less.
			if (weapons.isChangeWeaponEnabled && !(weapons.ammo <= 0))
			{
				Texture texture = !isShootButtonPressed ? hudShootButtonTexture : hudShootButtonPressedTexture;
				GUI.DrawTexture(hudShootButtonRect, texture);
			}
			else
			{
				float priorAlpha = GUI.color.a;
				Color color = GUI.color;
				color.a = hudShootButtonDisabledAlpha;
				GUI.color = color;
				GUI.DrawTexture(hudShootButtonRect, hudShootButtonTexture);
				color = GUI.color;
				color.a = priorAlpha;
				GUI.color = color;
			}
		}
	}

	/// <summary>
	/// These counters feed the rows of the score screen; nothing else here reads them.
	/// </summary>
	public virtual void ReportFlyingKill()
	{
		flyingKills++;
	}

	public virtual void ReportPrivateKill()
	{
		privateKills++;
	}

	public virtual void ReportDestroyedTank()
	{
		tanksDestroyed++;
	}

	public virtual void ReportDestroyedShell()
	{
		shellsDestroyed++;
	}

	/// <summary>
	/// Anchored to the bottom edge with a right margin, or a left margin when left-handed. E.g. a
	/// 1000×600 tablet gives 200×120 at x = 1000 − 100 − 200 = 700, y = 480.
	/// </summary>
	public virtual Rect ComputeHUDScoreRect()
	{
		float scaledWidth = hudScoreWidth * UnityEngine.Screen.width;
		float scaledHeight = hudScoreHeight * UnityEngine.Screen.height;
		if (!settings.IsTabletOrDesktopComputer)
		{
			scaledWidth *= hudScoreIPhoneScalingFactor;
			scaledHeight *= hudScoreIPhoneScalingFactor;
		}
		float x = !settings.IsLeftHandedEnabled ? UnityEngine.Screen.width - hudScoreMarginRight * UnityEngine.Screen.width - scaledWidth : hudScoreMarginRight * UnityEngine.Screen.width;
		return new Rect(x, UnityEngine.Screen.height - scaledHeight, scaledWidth, scaledHeight);
	}

	public virtual void DrawHUDScore()
	{
		if (showScoreHud)
		{
			GUISkin priorSkin = GUI.skin;
			GUI.skin = hudScoreSkin;
			// The padding is written into the skin object itself, so it stays on hudScoreSkin
			// after the skin is swapped back.
			GUI.skin.label.padding.right = (int)(hudScoreTextPaddingRight * UnityEngine.Screen.width);
			GUI.DrawTexture(hudScoreRect, hudScoreTexture);
			GUI.Label(hudScoreRect, score.ToString());
			GUI.skin = priorSkin;
		}
	}

	public virtual void Scores(int points)
	{
		score += points;
	}

	public virtual bool HudRadarEnabled
	{
		set
		{
			hudRadarEnabled = value;
		}
	}

	public virtual ArrayList HudRadarPointRects
	{
		get
		{
			return hudRadarPointRects;
		}
	}

	/// <summary>
	/// Top-left square; the pause button margin (a width fraction) is used for both axes, and the
	/// top offset is added to y.
	/// </summary>
	public virtual Rect ComputeHUDRadarRect()
	{
		float regionSize = view.bottomMarginRegionSize * UnityEngine.Screen.height;
		float scaledSize = regionSize * hudRadarSize;
		float margin = hudPauseButtonMargin * UnityEngine.Screen.width;
		float x = margin;
		float y = margin + hudRadarTopMargin * UnityEngine.Screen.height;
		return new Rect(x, y, scaledSize, scaledSize);
	}

	/// <summary>
	/// Heading from atan2(x, z) of the camera's forward vector: looking along +z gives 0°, along +x
	/// gives 90°. Negative results are moved into 0..360. The height is scaled by the camera's view
	/// width at a distance of half the texture width. E.g. fov 60, half width 64: height = 128 ×
	/// tan 30° ≈ 73.9, width at aspect 1.5 ≈ 110.9, and a texture height of 128 gives a relation of
	/// ≈ 0.87.
	/// </summary>
	public virtual Rect ComputeHUDRadarPlayerViewRect()
	{
		Vector3 viewForward = Camera.main.transform.forward;
		hudRadarPlayerViewAngle = Mathf.Atan2(viewForward.x, viewForward.z) * Mathf.Rad2Deg;
		if (!(hudRadarPlayerViewAngle >= 0))
		{
			hudRadarPlayerViewAngle = 360f + hudRadarPlayerViewAngle;
		}
		float regionSize = view.bottomMarginRegionSize * UnityEngine.Screen.height;
		float size = regionSize * hudRadarPlayerViewSize;
		int baseWidth = hudRadarPlayerViewTexture.width / 2;
		float height = 2f * baseWidth * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
		float width = height * Camera.main.aspect;
		float relation = width / hudRadarPlayerViewTexture.height;
		float textureHeight = size * relation;
		return new Rect(hudRadarRect.x, hudRadarRect.y + size / 2 - textureHeight / 2, size, textureHeight);
	}

	/// <summary>
	/// Rebuilt from scratch every Update while the radar is on, then drawn by DrawRadarPoints in
	/// OnGUI.
	/// </summary>
	public virtual void ComputeHUDRadarPoints()
	{
		hudRadarPointRects.Clear();
		ComputeHUDEntityPoolPointsInRadar(level.privatePool);
		ComputeHUDEntityPoolPointsInRadar(level.tankPool);
		ComputeHUDEntityPoolPointsInRadar(level.hummerPool);
	}

	/// <summary>
	/// Takes entities from the pool's Unavailable list and keeps only active ones named Private,
	/// Tank or Hummer whose behaviour reports them alive. World z maps to radar x and world x to
	/// radar y, relative to the camera. The scale is half the radar width × 0.8 ÷ the larger of the
	/// two entity distance limits. E.g. a 200 px radar with a 100-unit limit gives 0.8 px per unit,
	/// so a target 50 units ahead on z appears 40 px right of centre.
	/// </summary>
	public virtual void ComputeHUDEntityPoolPointsInRadar(EntityPool entityPool)
	{
		float maxSpriteDistance = Mathf.Max(level.smallEntitiesMaxDistance, level.bigEntitiesMaxDistance);
		Vector2 center = hudRadarRect.center;
		float regionSize = view.bottomMarginRegionSize * UnityEngine.Screen.height;
		float pointSize = regionSize * hudRadarPointSize;
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(entityPool.Unavailable);
		while (enumerator.MoveNext())
		{
			object o = enumerator.Current;
			if (!(o is GameObject))
			{
				o = RuntimeServices.Coerce(o, typeof(GameObject));
			}
			GameObject item = (GameObject)o;
			if (item != null && item.gameObject.active && (item.name == "Private" && !((PrivateBehaviour)item.GetComponent(typeof(PrivateBehaviour))).dead || (item.name == "Tank" && !((TankBehaviour)item.GetComponent(typeof(TankBehaviour))).dead || item.name == "Hummer" && !((HummerBehaviour)item.GetComponent(typeof(HummerBehaviour))).dead)))
			{
				Vector2 tpos = new Vector2(item.transform.position.z, item.transform.position.x);
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, item);
				Vector2 cpos = new Vector2(Camera.main.transform.position.z, Camera.main.transform.position.x);
				Vector2 offset = tpos - cpos;
				Vector2 radarOffset = offset * (hudRadarRect.width / 2) * hudRadarRealSizePercentage / maxSpriteDistance;
				hudRadarPointRects.Add(new Rect(center.x - pointSize / 2 + radarOffset.x, UnityEngine.Screen.height - (UnityEngine.Screen.height - center.y) - pointSize / 2 + radarOffset.y, pointSize, pointSize));
			}
		}
	}

	public virtual void DrawRadar()
	{
		GUI.DrawTexture(hudRadarRect, hudRadarTexture);
		DrawRotatedTexture(hudRadarPlayerViewTexture, hudRadarPlayerViewRect, hudRadarPlayerViewAngle);
		DrawRadarPoints();
	}

	/// <summary>
	/// Rotates the GUI matrix about the rect centre for a single draw, then restores it so later
	/// draws are unrotated.
	/// </summary>
	public virtual void DrawRotatedTexture(Texture texture, Rect rect, float angle)
	{
		Vector2 center = rect.center;
		Matrix4x4 matrixBackup = GUI.matrix;
		GUIUtility.RotateAroundPivot(angle, center);
		GUI.DrawTexture(rect, texture);
		GUI.matrix = matrixBackup;
	}

	public virtual void DrawRadarPoints()
	{
		for (int i = 0; i < hudRadarPointRects.Count; i++)
		{
			Rect drawPointRect = (Rect)hudRadarPointRects[i];
			GUI.DrawTexture(drawPointRect, hudRadarPointTexture);
		}
	}

	public virtual Rect HudSelectButtonRect
	{
		get
		{
			return hudSelectButtonRect;
		}
	}

	/// <summary>
	/// Runs first in every Update, so each enabled flag always matches whether that weapon's ammo
	/// is nonzero.
	/// </summary>
	public virtual void CheckWeaponsSelector()
	{
		weapons.AKEnabled = !(weapons.AKAmmo == 0);
		weapons.MGEnabled = !(weapons.MGAmmo == 0);
		weapons.BZEnabled = !(weapons.BZAmmo == 0);
	}

	/// <summary>
	/// True when at least one weapon other than the current one is enabled, i.e. there is something
	/// to switch to.
	/// </summary>
	public virtual bool SelectButtonEnabled
	{
		get
		{
			bool enabled = weapons.currentWeapon == WeaponsController.WeaponType.AK;
			if (enabled)
			{
				enabled = weapons.MGEnabled;
				if (!enabled)
				{
					enabled = weapons.BZEnabled;
				}
			}
			if (!enabled)
			{
				enabled = weapons.currentWeapon == WeaponsController.WeaponType.MG;
				if (enabled)
				{
					enabled = weapons.AKEnabled;
					if (!enabled)
					{
						enabled = weapons.BZEnabled;
					}
				}
			}
			if (!enabled)
			{
				enabled = weapons.currentWeapon == WeaponsController.WeaponType.BZ;
				if (enabled)
				{
					enabled = weapons.AKEnabled;
					if (!enabled)
					{
						enabled = weapons.MGEnabled;
					}
				}
			}
			return enabled;
		}
	}

	public virtual Rect ComputeHUDSelectButtonRect()
	{
		// Right-handed, x = 2 × shoot.x + shoot.width leaves a gap equal to the shoot button's
		// side margin, e.g. x 25 and width 100 give 150. Left-handed mirrors this from the right
		// edge: W 1000 and shoot.x 875 give 1000 − 2 × 125 = 750.
		float x = !settings.IsLeftHandedEnabled ? hudShootButtonRect.x * 2 + hudShootButtonRect.width : UnityEngine.Screen.width - (UnityEngine.Screen.width - hudShootButtonRect.x) * 2;
		return new Rect(x, hudShootButtonRect.y, hudShootButtonRect.width, hudShootButtonRect.height);
	}

	/// <summary>
	/// Shrunk to 75% of the select button and centred inside it.
	/// </summary>
	public virtual Rect ComputeHUDSelectedWeaponThumbnail()
	{
		float tw = hudSelectButtonRect.width * hudSelectedThumbnailSize;
		float th = hudSelectButtonRect.height * hudSelectedThumbnailSize;
		float x = hudSelectButtonRect.x + (1 - hudSelectedThumbnailSize) * hudSelectButtonRect.width / 2;
		float y = hudSelectButtonRect.y + (1 - hudSelectedThumbnailSize) * hudSelectButtonRect.height / 2;
		return new Rect(x, y, tw, th);
	}

	/// <summary>
	/// Small thumbnail placed above and outside the select button's left corner, offset by a margin
	/// of 10% of the button size; the right one mirrors it on the other side.
	/// </summary>
	public virtual Rect ComputeHUDLeftThumbnail()
	{
		float tw = hudSelectButtonRect.width * hudUnselectedThumbnailSize;
		float th = hudSelectButtonRect.height * hudUnselectedThumbnailSize;
		float x = hudSelectButtonRect.x - tw - hudUnselectedThumbnailMargin * hudSelectButtonRect.width;
		float y = hudSelectButtonRect.y - th - hudUnselectedThumbnailMargin * hudSelectButtonRect.height;
		return new Rect(x, y, tw, th);
	}

	public virtual Rect ComputeHUDRightThumbnail()
	{
		float tw = hudSelectButtonRect.width * hudUnselectedThumbnailSize;
		float th = hudSelectButtonRect.height * hudUnselectedThumbnailSize;
		float x = hudSelectButtonRect.x + hudSelectButtonRect.width + hudUnselectedThumbnailMargin * hudSelectButtonRect.width;
		float y = hudSelectButtonRect.y - th - hudUnselectedThumbnailMargin * hudSelectButtonRect.height;
		return new Rect(x, y, tw, th);
	}

	public virtual Rect ComputeHUDLeftArrow()
	{
		float scaledWidth = hudShootButtonRect.width * hudSelectArrowSize;
		float scaledHeight = hudShootButtonRect.height * hudSelectArrowSize;
		// With the default margin of −0.5, subtracting it moves this arrow half a shoot-button
		// width to the right of centred, while the right arrow moves the same amount left. Both
		// are raised by half a shoot-button width.
		float x = hudSelectButtonRect.x + hudSelectButtonRect.width / 2 - scaledWidth / 2 - hudSelectArrowMarginLeft * hudShootButtonRect.width;
		float y = hudShootButtonRect.y + hudSelectArrowMarginTop * hudShootButtonRect.width;
		return new Rect(x, y, scaledWidth, scaledHeight);
	}

	public virtual Rect ComputeHUDRightArrow()
	{
		float scaledWidth = hudShootButtonRect.width * hudSelectArrowSize;
		float scaledHeight = hudShootButtonRect.height * hudSelectArrowSize;
		float x = hudSelectButtonRect.x + hudSelectButtonRect.width / 2 - scaledWidth / 2 + hudSelectArrowMarginLeft * hudShootButtonRect.width;
		float y = hudShootButtonRect.y + hudSelectArrowMarginTop * hudShootButtonRect.width;
		return new Rect(x, y, scaledWidth, scaledHeight);
	}

	public virtual bool isLeftWeaponEnabled
	{
		get
		{
			bool enabled = false;
			WeaponsController.WeaponType weapon = leftWeapon;
			if (weapon == WeaponsController.WeaponType.AK)
			{
				enabled = weapons.AKEnabled;
			}
			else if (weapon == WeaponsController.WeaponType.MG)
			{
				enabled = weapons.MGEnabled;
			}
			else if (weapon == WeaponsController.WeaponType.BZ)
			{
				enabled = weapons.BZEnabled;
			}
			return enabled;
		}
	}

	public virtual bool isRightWeaponEnabled
	{
		get
		{
			bool enabled = false;
			WeaponsController.WeaponType weapon = rightWeapon;
			if (weapon == WeaponsController.WeaponType.AK)
			{
				enabled = weapons.AKEnabled;
			}
			else if (weapon == WeaponsController.WeaponType.MG)
			{
				enabled = weapons.MGEnabled;
			}
			else if (weapon == WeaponsController.WeaponType.BZ)
			{
				enabled = weapons.BZEnabled;
			}
			return enabled;
		}
	}

	/// <summary>
	/// The left and right neighbours are always the two weapons other than the selected one: AK
	/// gives MG and BZ, MG gives AK and BZ, BZ gives AK and MG.
	/// </summary>
	public virtual WeaponsController.WeaponType leftWeapon
	{
		get
		{
			WeaponsController.WeaponType selected = default(WeaponsController.WeaponType);
			WeaponsController.WeaponType current = weapons.selectedWeapon;
			if (current == WeaponsController.WeaponType.AK)
			{
				selected = WeaponsController.WeaponType.MG;
			}
			else if (current == WeaponsController.WeaponType.MG)
			{
				selected = WeaponsController.WeaponType.AK;
			}
			else if (current == WeaponsController.WeaponType.BZ)
			{
				selected = WeaponsController.WeaponType.AK;
			}
			return selected;
		}
	}

	public virtual WeaponsController.WeaponType rightWeapon
	{
		get
		{
			WeaponsController.WeaponType selected = default(WeaponsController.WeaponType);
			WeaponsController.WeaponType current = weapons.selectedWeapon;
			if (current == WeaponsController.WeaponType.AK)
			{
				selected = WeaponsController.WeaponType.BZ;
			}
			else if (current == WeaponsController.WeaponType.MG)
			{
				selected = WeaponsController.WeaponType.BZ;
			}
			else if (current == WeaponsController.WeaponType.BZ)
			{
				selected = WeaponsController.WeaponType.MG;
			}
			return selected;
		}
	}

	public virtual Texture GetWeaponThumbnail(WeaponsController.WeaponType weapon)
	{
		Texture res = null;
		if (weapon == WeaponsController.WeaponType.AK)
		{
			res = hudSelectAKThumbnail;
		}
		else if (weapon == WeaponsController.WeaponType.MG)
		{
			res = hudSelectMGThumbnail;
		}
		else if (weapon == WeaponsController.WeaponType.BZ)
		{
			res = hudSelectBZThumbnail;
		}
		return res;
	}

	/// <summary>
	/// Horizontal swipe distance from swipeOrigin divided by the select button width, clamped to
	/// 0..1. E.g. a 100 px button with a 40 px drag gives 0.4. It is 0 when no select swipe is in
	/// progress.
	/// </summary>
	public virtual float swipeRatio
	{
		get
		{
			float result;
			if (isSelectButtonPressed)
			{
				float swipeSize = hudSelectButtonRect.width * hudSelectSwipeSize;
				float totalOffset = Mathf.Abs(swipeOrigin.x - view.swipePosition.x);
				result = Mathf.Clamp01(totalOffset / swipeSize);
			}
			else
			{
				result = 0;
			}
			return result;
		}
	}

	/// <summary>
	/// Nonzero only when the swipe has moved to a larger x than its origin; swipeToRightRatio
	/// covers the smaller-x case.
	/// </summary>
	public virtual float swipeToLeftRatio
	{
		get
		{
			float result;
			if (isSelectButtonPressed && !(swipeOrigin.x >= view.swipePosition.x))
			{
				result = swipeRatio;
			}
			else
			{
				result = 0;
			}
			return result;
		}
	}

	public virtual float swipeToRightRatio
	{
		get
		{
			float result;
			if (isSelectButtonPressed && !(swipeOrigin.x <= view.swipePosition.x))
			{
				result = swipeRatio;
			}
			else
			{
				result = 0;
			}
			return result;
		}
	}

	/// <summary>
	/// Arrows fade as the swipe grows: alpha = 1 − ratio / 0.25, so a ratio of 0.1 gives 0.6. Past
	/// 0.25 they are marked hidden and stay hidden until UpdateSelectState sees no active swipe.
	/// </summary>
	public virtual void DrawArrows()
	{
		if (!(swipeRatio > hudSelectArrowHideAtSwipeRatio) && !areArrowsHidden)
		{
			float priorAlpha = GUI.color.a;
			Color color = GUI.color;
			color.a = 1 - swipeRatio / hudSelectArrowHideAtSwipeRatio;
			GUI.color = color;
			if (isLeftWeaponEnabled)
			{
				GUI.DrawTexture(ComputeHUDLeftArrow(), hudSelectLeftArrowTexture);
			}
			if (isRightWeaponEnabled)
			{
				GUI.DrawTexture(ComputeHUDRightArrow(), hudSelectRightArrowTexture);
			}
			color = GUI.color;
			color.a = priorAlpha;
			GUI.color = color;
		}
		else
		{
			areArrowsHidden = true;
		}
	}

	/// <summary>
	/// The current weapon's thumbnail fades and slides down together. At a ratio of 0.125 it has
	/// alpha 0.5 and has moved down a quarter of the button height. It is gone beyond 0.25.
	/// </summary>
	public virtual void DrawActiveThumbnail()
	{
		if (!(swipeRatio > hudSelectedThumbnailSwipeRatio))
		{
			float priorAlpha = GUI.color.a;
			Color color = GUI.color;
			color.a = 1 - swipeRatio / hudSelectedThumbnailSwipeRatio;
			GUI.color = color;
			Rect rect = ComputeHUDSelectedWeaponThumbnail();
			rect.y = rect.y + hudSelectButtonRect.height * swipeRatio / hudSelectedThumbnailSwipeRatio / 2;
			GUI.DrawTexture(rect, GetWeaponThumbnail(weapons.selectedWeapon));
			color = GUI.color;
			color.a = priorAlpha;
			GUI.color = color;
		}
	}

	/// <summary>
	/// Each side thumbnail is interpolated toward the centre slot by its own directional ratio; at
	/// ratio 1 it fully occupies the selected thumbnail's rect.
	/// </summary>
	public virtual void DrawUnselectedThumbnails()
	{
		Rect selectedRect = ComputeHUDSelectedWeaponThumbnail();
		Rect tLeft = ComputeHUDLeftThumbnail();
		Rect tRight = ComputeHUDRightThumbnail();
		tLeft.x = Mathf.Lerp(tLeft.x, selectedRect.x, swipeToLeftRatio);
		tLeft.y = Mathf.Lerp(tLeft.y, selectedRect.y, swipeToLeftRatio);
		tLeft.width = Mathf.Lerp(tLeft.width, selectedRect.width, swipeToLeftRatio);
		tLeft.height = Mathf.Lerp(tLeft.height, selectedRect.height, swipeToLeftRatio);
		tRight.x = Mathf.Lerp(tRight.x, selectedRect.x, swipeToRightRatio);
		tRight.y = Mathf.Lerp(tRight.y, selectedRect.y, swipeToRightRatio);
		tRight.width = Mathf.Lerp(tRight.width, selectedRect.width, swipeToRightRatio);
		tRight.height = Mathf.Lerp(tRight.height, selectedRect.height, swipeToRightRatio);
		if (isLeftWeaponEnabled)
		{
			GUI.DrawTexture(tLeft, GetWeaponThumbnail(leftWeapon));
		}
		if (isRightWeaponEnabled)
		{
			GUI.DrawTexture(tRight, GetWeaponThumbnail(rightWeapon));
		}
	}

	public virtual void DrawHUDSelect()
	{
		if (showWeaponsSelector)
		{
			if (SelectButtonEnabled)
			{
				if (isSelectButtonPressed)
				{
					DrawActiveThumbnail();
					DrawArrows();
					GUI.DrawTexture(hudSelectButtonRect, hudSelectButtonPressedTexture);
					DrawUnselectedThumbnails();
				}
				else if (weapons.isChangeWeaponEnabled)
				{
					GUI.DrawTexture(ComputeHUDSelectedWeaponThumbnail(), GetWeaponThumbnail(weapons.selectedWeapon));
					GUI.DrawTexture(hudSelectButtonRect, hudSelectButtonTexture);
				}
				else
				{
					DrawHUDSelectDisabled();
				}
			}
			else
			{
				DrawHUDSelectDisabled();
			}
		}
	}

	public virtual void DrawHUDSelectDisabled()
	{
		float priorAlpha = GUI.color.a;
		Color color = GUI.color;
		color.a = hudSelectDisabledAlpha;
		GUI.color = color;
		GUI.DrawTexture(ComputeHUDSelectedWeaponThumbnail(), GetWeaponThumbnail(weapons.selectedWeapon));
		GUI.DrawTexture(hudSelectButtonRect, hudSelectButtonTexture);
		color = GUI.color;
		color.a = priorAlpha;
		GUI.color = color;
	}

	/// <summary>
	/// Tracks a swipe that starts on the select button and commits a weapon on release. Pausing, or
	/// disabling weapon change, clears the pressed state, which counts as a release.
	/// </summary>
	public virtual void UpdateSelectState()
	{
		if (!showWeaponsSelector)
		{
			return;
		}
		// Previous frame's state, used to detect the moment of release.
		lastSelectState = isSelectButtonPressed;
		if (!(Time.timeScale <= 0) && weapons.isChangeWeaponEnabled)
		{
			if (view.isCurrentSwipeActive)
			{
				isSelectButtonPressed = true;
				// Signed progress: negative when the swipe moved to a larger x, positive
				// otherwise. It keeps the value from the last active frame after the swipe ends.
				lastSelectProgress = swipeToLeftRatio <= 0 ? swipeRatio : -swipeRatio;
			}
			else
			{
				areArrowsHidden = false;
				isSelectButtonPressed = view.IsNewSwipeIn(hudSelectButtonRect);
				if (isSelectButtonPressed)
				{
					swipeOrigin = view.swipePosition;
				}
			}
		}
		else
		{
			isSelectButtonPressed = false;
		}
		// Commits only when the release came after travelling more than 90% of the button width.
		// E.g. 95 px on a 100 px button toward larger x gives −0.95, which selects leftWeapon if
		// that weapon is enabled.
		if (lastSelectState && !isSelectButtonPressed && !(Mathf.Abs(lastSelectProgress) <= hudSelectThreshold))
		{
			if (!(lastSelectProgress >= 0) && isLeftWeaponEnabled)
			{
				weapons.selectedWeapon = leftWeapon;
			}
			else if (!(lastSelectProgress < 0) && isRightWeaponEnabled)
			{
				weapons.selectedWeapon = rightWeapon;
			}
		}
	}

	public virtual Rect HudPauseButtonRect
	{
		get
		{
			return hudPauseButtonRect;
		}
	}

	/// <summary>
	/// Top-right square with equal margins; e.g. a 1000 px wide tablet gives 50 px at (940, 10).
	/// </summary>
	public virtual Rect ComputeHUDPauseButtonRect()
	{
		float size;
		if (settings.IsTabletOrDesktopComputer)
		{
			size = hudPauseButtonSize * UnityEngine.Screen.width;
		}
		else
		{
			size = hudPauseButtonIPhoneSize * UnityEngine.Screen.width;
		}
		float mw = hudPauseButtonMargin * UnityEngine.Screen.width;
		return new Rect(UnityEngine.Screen.width - size - mw, mw, size, size);
	}

	/// <summary>
	/// The three control-button rects share three layouts. While playing (the pause menu), there is
	/// a centred row spaced by a width margin. After death, two bottom buttons sit 0.25 × size
	/// apart around the centre. After a win, three bottom buttons sit with the middle one centred.
	/// </summary>
	public virtual Rect ComputeHUDMiddlePauseControlButtonRect()
	{
		float size = hudPauseControlButtonsSize * UnityEngine.Screen.width;
		float x;
		float y;
		if (died && !isAWin)
		{
			x = UnityEngine.Screen.width / 2 + size * 0.25f;
			y = UnityEngine.Screen.height - size * 1.5f;
		}
		else if (isAWin)
		{
			x = UnityEngine.Screen.width / 2 - size / 2;
			y = UnityEngine.Screen.height - size * 1.5f;
		}
		else
		{
			x = UnityEngine.Screen.width / 2 - size / 2;
			y = UnityEngine.Screen.height / 2 - size / 2;
		}
		return new Rect(x, y, size, size);
	}

	public virtual Rect ComputeHUDLeftPauseControlButtonRect()
	{
		float size = hudPauseControlButtonsSize * UnityEngine.Screen.width;
		float x;
		float y;
		if (died && !isAWin)
		{
			x = UnityEngine.Screen.width / 2 - size * 1.25f;
			y = UnityEngine.Screen.height - size * 1.5f;
		}
		else if (isAWin)
		{
			x = UnityEngine.Screen.width / 2 - size * 1.25f - size / 2;
			y = UnityEngine.Screen.height - size * 1.5f;
		}
		else
		{
			x = UnityEngine.Screen.width / 2 - size / 2 - size - hudPauseControlButtonsMargin * UnityEngine.Screen.width;
			y = UnityEngine.Screen.height / 2 - size / 2;
		}
		return new Rect(x, y, size, size);
	}

	/// <summary>
	/// No death-only layout is needed, since this button is only drawn and checked on the win
	/// screen or in the pause menu.
	/// </summary>
	public virtual Rect ComputeHUDRightPauseControlButtonRect()
	{
		float size = hudPauseControlButtonsSize * UnityEngine.Screen.width;
		float x;
		float y;
		if (isAWin)
		{
			x = UnityEngine.Screen.width / 2 + size * 0.75f;
			y = UnityEngine.Screen.height - size * 1.5f;
		}
		else
		{
			x = UnityEngine.Screen.width / 2 + size / 2 + hudPauseControlButtonsMargin * UnityEngine.Screen.width;
			y = UnityEngine.Screen.height / 2 - size / 2;
		}
		return new Rect(x, y, size, size);
	}

	public virtual void OnApplicationPause(bool pause)
	{
		// Going to the background pauses the game unless the level has already ended.
		if (pause && !died && !won)
		{
			Time.timeScale = 0;
		}
	}

	public virtual void OnDestroy()
	{
		// Sends time played when Die did not, which includes won levels, since Win never sets
		// timePlayedEventSent.
		if (!timePlayedEventSent && !level.IsTutorial)
		{
			if (!levelIsEndless)
			{
				GA_Design.NewEvent("TimePlayed:Classic", Time.timeSinceLevelLoad);
			}
			else
			{
				GA_Design.NewEvent("TimePlayed:Endless", Time.timeSinceLevelLoad);
			}
		}
	}

	public virtual void Update()
	{
		// CheckWeaponsSelector must run before CheckAmmo so the enabled flags CheckAmmo tests
		// match the current ammo.
		CheckWeaponsSelector();
		CheckAmmo();
		if (!died)
		{
			if (!(Time.timeScale <= 0))
			{
				UpdateNotifications();
			}
			// Captured before the pause trigger below, so an Escape that pauses this frame cannot
			// also trigger the home action in the same frame.
			bool paused = Mathf.Approximately(Time.timeScale, 0);
			if (Input.GetKeyUp(KeyCode.Escape) || !(Time.timeScale <= 0) && view.isUpTouchIn(hudPauseButtonRect))
			{
				// Pause requests in the first 3.5 seconds of level time are ignored.
				if (!(Time.timeSinceLevelLoad <= 3.5f))
				{
					Time.timeScale = 0;
					isPauseButtonPressed = Time.timeScale > 0 && view.isTouchIn(hudPauseButtonRect);
				}
			}
			UpdateSelectState();
			// Radar data is refreshed even while paused, keeping OnGUI's radar drawing current.
			if (hudRadarEnabled)
			{
				hudRadarPlayerViewRect = ComputeHUDRadarPlayerViewRect();
				ComputeHUDRadarPoints();
			}
			if (paused)
			{
				isHomeButtonPressed = view.isTouchIn(ComputeHUDMiddlePauseControlButtonRect());
				isRestartButtonPressed = view.isTouchIn(ComputeHUDLeftPauseControlButtonRect());
				isResumeButtonPressed = view.isTouchIn(hudResumeButtonRect);
				// Escape while paused leaves to the main menu.
				if (Input.GetKeyUp(KeyCode.Escape) || view.isUpTouchIn(ComputeHUDMiddlePauseControlButtonRect()))
				{
					Application.LoadLevel("MainMenu");
					Time.timeScale = 1;
				}
				else if (view.isUpTouchIn(hudResumeButtonRect))
				{
					Time.timeScale = 1;
				}
				else if (view.isUpTouchIn(ComputeHUDLeftPauseControlButtonRect()))
				{
					Application.LoadLevel(Application.loadedLevelName);
					Time.timeScale = 1;
				}
			}
		}
		else if (showScoreButtons)
		{
			isHomeButtonPressed = view.isTouchIn(ComputeHUDMiddlePauseControlButtonRect());
			isRestartButtonPressed = view.isTouchIn(ComputeHUDLeftPauseControlButtonRect());
			isResumeButtonPressed = view.isTouchIn(ComputeHUDRightPauseControlButtonRect());
			if (Input.GetKeyUp(KeyCode.Escape) || view.isUpTouchIn(ComputeHUDMiddlePauseControlButtonRect()))
			{
				// Each end-screen exit sets the ad flag, so Start in the loaded scene tries a
				// full-screen ad. The next-level button uses nextLevel, which only Win sets.
				settings.shouldShowRevMobAd = true;
				Application.LoadLevel("MainMenu");
				Time.timeScale = 1;
			}
			else if (view.isUpTouchIn(ComputeHUDLeftPauseControlButtonRect()))
			{
				settings.shouldShowRevMobAd = true;
				Application.LoadLevel(Application.loadedLevelName);
			}
			else if (view.isUpTouchIn(ComputeHUDRightPauseControlButtonRect()))
			{
				settings.shouldShowRevMobAd = true;
				Application.LoadLevel(nextLevel);
			}
		}
	}

	/// <summary>
	/// Skips showing when the last ad was shown less than timeBetweenAds ago, but still waits for a
	/// finish callback. Once the received callback fires, the game is frozen a single time with the
	/// pressed pause texture. Normal time returns when the ad finishes, fails, is clicked or is
	/// closed.
	/// </summary>
	public virtual IEnumerator showAdAndPauseIfShown()
	{
		bool alreadyShown = false;
		if (!(Time.time <= settings.timeWhenAdLastShown + settings.timeBetweenAds))
		{
			settings.timeWhenAdLastShown = Time.time;
			revmob.ShowFullscreen();
		}
		while (!revMobAdFinished)
		{
			yield return null;
			if (revMobAdShown && !alreadyShown)
			{
				Time.timeScale = 0;
				isPauseButtonPressed = true;
				alreadyShown = true;
			}
		}
		Time.timeScale = 1;
		isPauseButtonPressed = false;
	}

	/// <summary>
	/// Survival clock placed right of the radar; 125 seconds of level time reads "2:05".
	/// </summary>
	public virtual void DrawSurvivedTime()
	{
		if (hudSurviveTimeEnabled && !won && !died)
		{
			GUISkin priorSkin = GUI.skin;
			GUI.skin = hudSurviveTimeSkin;
			Rect rect = new Rect(UnityEngine.Screen.width * hudSurviveMarginLeft + hudRadarRect.width, 0, UnityEngine.Screen.width, UnityEngine.Screen.height * hudSurviveTimeHeight);
			float mins = Mathf.Floor(Time.timeSinceLevelLoad / 60);
			float secs = Mathf.Floor(Time.timeSinceLevelLoad - mins * 60);
			string timstr = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(mins, ":"), secs >= 10 ? string.Empty : "0"), secs);
			GUI.Label(rect, timstr);
			GUI.skin = priorSkin;
		}
	}

	/// <summary>
	/// Compares squared distances to avoid a square root; points exactly on the rim count as
	/// inside.
	/// </summary>
	public virtual bool isContainedInCircle(float x, float y, float circleX, float circleY, float radius)
	{
		float xRadius = x - circleX;
		float yRadius = y - circleY;
		return !(xRadius * xRadius + yRadius * yRadius > radius * radius);
	}

	/// <summary>
	/// Draw order sets the layering: timer and blood first, then the live HUD or the end overlay,
	/// then the flash, and the pause overlay with its buttons on top whenever time is stopped.
	/// </summary>
	public virtual void OnGUI()
	{
		DrawSurvivedTime();
		Texture homeButtonTexture = null;
		Texture restartButtonTexture = null;
		Texture resumeButtonTexture = null;
		DrawHUDBlood();
		if (!died)
		{
			DrawHUDShootButton();
			if (showStatusBars)
			{
				GUI.DrawTexture(hudAmmoRect, weapons.ammo <= 0 ? hudNoAmmoTexture : hudAmmoTexture);
				GUI.DrawTexture(ComputeHUDAmmoBarRect(), hudAmmoBarTexture);
				GUI.DrawTexture(hudHealthRect, hudHealthTexture);
				GUI.DrawTexture(ComputeHUDHealthBarRect(), hudHealthBarTexture);
			}
			if (hudRadarEnabled)
			{
				DrawRadar();
			}
			// Outside beginner touch use, the view is reset and movement zeroed each frame, so
			// stick movement only flows while the pad is being drawn.
			if (settings.IsBeginnerModeEnabled && (view.isTargetTouchBeginnerMode || drawViewPad))
			{
				DrawHUDViewPadAndStick();
			}
			else
			{
				view.resetBeginnerModePosition();
				view.MovementVector = Vector2.zero;
			}
			Texture pauseButtonTexture = !isPauseButtonPressed ? hudPauseButtonTexture : hudPauseButtonPressedTexture;
			GUI.DrawTexture(hudPauseButtonRect, pauseButtonTexture);
			DrawHUDScore();
			DrawHUDSelect();
			DrawNotifications();
		}
		else
		{
			Texture hudDeadOverlay = !isAWin ? deadHudOverlay : winHudOverlay;
			float priorAlpha = GUI.color.a;
			Color color = GUI.color;
			color.a = deadOverlayAlpha;
			GUI.color = color;
			GUI.DrawTexture(new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), hudDeadOverlay);
			color = GUI.color;
			color.a = priorAlpha;
			GUI.color = color;
			if (showScoreButtons)
			{
				homeButtonTexture = !isHomeButtonPressed ? hudHomeButtonTexture : hudHomeButtonPressedTexture;
				GUI.DrawTexture(ComputeHUDMiddlePauseControlButtonRect(), homeButtonTexture);
				restartButtonTexture = !isRestartButtonPressed ? hudRestartButtonTexture : hudRestartButtonPressedTexture;
				GUI.DrawTexture(ComputeHUDLeftPauseControlButtonRect(), restartButtonTexture);
				if (isAWin)
				{
					resumeButtonTexture = !isResumeButtonPressed ? hudResumeButtonTexture : hudResumeButtonPressedTexture;
					GUI.DrawTexture(ComputeHUDRightPauseControlButtonRect(), resumeButtonTexture);
				}
			}
			// Renders the score rows that TextCoroutine has added so far.
			Text.OnGUIDraw();
		}
		DrawHUDFlash();
		if (Mathf.Approximately(Time.timeScale, 0))
		{
			GUI.DrawTexture(new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), hudPauseOverlayTexture);
			homeButtonTexture = !isHomeButtonPressed ? hudHomeButtonTexture : hudHomeButtonPressedTexture;
			GUI.DrawTexture(ComputeHUDMiddlePauseControlButtonRect(), homeButtonTexture);
			restartButtonTexture = !isRestartButtonPressed ? hudRestartButtonTexture : hudRestartButtonPressedTexture;
			GUI.DrawTexture(ComputeHUDLeftPauseControlButtonRect(), restartButtonTexture);
			resumeButtonTexture = !isResumeButtonPressed ? hudResumeButtonTexture : hudResumeButtonPressedTexture;
			GUI.DrawTexture(hudResumeButtonRect, resumeButtonTexture);
		}
	}
}
