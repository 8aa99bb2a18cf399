using UnityEngine;
using System;
using System.Collections;

[Serializable]
public partial class WeaponsController : MonoBehaviour {
	public int angularSpeed = 1;  // Unidades/Segundo
	
	public Vector3 delta;
	public GameObject player;
	
	public GameObject shootLight;
    
    public enum WeaponType {
        AK = 0,
        MG = 1,
        BZ = 2
    }
    
    public WeaponType currentWeapon;   
    public bool AKEnabled = true;
	public float AKAmmo = 60f; // Proyectiles
	public GameObject AKBullet;
	public float AKMaxAmmo = 60f; // Proyectiles
	public Texture AKPeepholeTexture;
	public float AKRepeatShootTime = 0.25f;
	public Vector3 AKShootDelta = new Vector3(0.09f, 0.832f, 0.45f);
    
    public bool MGEnabled = true;
    public float MGAmmo = 180f;
	public float MGMaxAmmo = 180f;
	public float MGShootsLapse = 0.1f;
	public GameObject MGBullet;
	public Texture MGPeepholeTexture;
	public Vector3 MGShootDelta = new Vector3(0.22f, 0.7f, 0.9f);
    
    public bool BZEnabled = true;
	public float BZAmmo = 8f;
	public float BZMaxAmmo = 8f;
	public float BZLightDecay = 2.0f;
	public float BZLightLapse = 0.5f;
	public GameObject BZBullet;
	public Texture BZPeepholeTexture;
	public Vector3 BZShootDelta = new Vector3(0.05f, 0.86f, 0.5f);
	
	public float peepholeSize = 0.05f;
	public float peepholeIPhoneSize = 0.07f;
	public float peepholeIPadDistanceFactor = 1.5f;
	public float peepholeIPhoneDistanceFactor = 2.0f;
    
    public float autoAimRadius = 50;
    public float privateAutoAimYAdjustmentFactor = -0.0143f;
    public float boxAutoAimYAdjustmentFactor = -0.0303f;
    public float tankAutoAimYAdjustmentFactor = -0.0263f;
    public float shellAutoAimXAdjustmentFactor = 0.0017f;
    public float shellAutoAimYAdjustmentFactor = -0.0345f;
    
    private GeneralSettings settings = GeneralSettings.GetInstance();
    
	private bool wpEnabled = true;
	private ViewController view;
	private Vector3 targetPoint; // targetPoint en VUP
	
	private int shotBullets = 0;
	private int hitBullets = 0;
	
	private float timeSinceLastButtonDown = 0f;
	
	private bool isOnChange = false;
	
	private Vector3 closestEnemyToPeepholePosition = new Vector3(Mathf.Infinity, Mathf.Infinity, 0);
	private float closestEnemyToPeepholeMagnitude = Mathf.Infinity;
	
	// The localization component
    L18n l18n;
	
	Rect peepholeRect;
	
	public void Awake () {
		// Se inicializa la vista
		view = (ViewController)player.GetComponent(typeof(ViewController));
        status = (StatusController) player.GetComponent(typeof(StatusController));
		
		// El target al que el arma apunta por defecto es un punto enfrente del cañón
		targetPoint = player.transform.position + delta + Vector3.forward * 10;
        transform.position = player.transform.position + delta;
        
        // The localization component
        l18n = this.GetComponent(typeof(L18n)) as L18n;
        
        // At least one LevelController must exist in the scene. An empty result throws here.
        level = FindObjectsOfType(typeof(LevelController))[0] as LevelController;
		
		InitAmmo();
        animation.Play(GetIdleWeaponClipId(currentWeapon));
        StartShootCoroutine(currentWeapon);
        
        // The flag is cleared after notifying, so each notice shows once. Level 0 never shows it.
        if (level.level > 0 && MGEnabled && settings.IsFirstTimeWithMG) {
            status.Notify(status.getL18n().Get("The machine gun is available for the first time"));
            settings.IsFirstTimeWithMG = false;
        }
        
        if (level.level > 0 && BZEnabled && settings.IsFirstTimeWithBZ) {
            status.Notify(status.getL18n().Get("The bazooka is available for the first time"));
            settings.IsFirstTimeWithBZ = false;
        }
	}
	
	public void InitAmmo() {
		// Disabled weapons start empty. Enabled ones keep their inspector ammo.
		AKAmmo = !AKEnabled ? 0 : AKAmmo;
        MGAmmo = !MGEnabled ? 0 : MGAmmo;
        BZAmmo = !BZEnabled ? 0 : BZAmmo;
	}
	
	public void Disable() {
		StopAllCoroutines();
		// StopAllCoroutines can cut a weapon change or bazooka shot before it clears isOnChange.
		// Resetting it here keeps weapon changes from staying locked.
		isOnChange = false;
		wpEnabled = false;
		HideWeapons();
	}
	
	public void Enable() {
		wpEnabled = true;
		// The show clip and the shoot loop start together, so firing is possible while the weapon
		// is still appearing.
		StartCoroutine(ShowWeapons());
		StartShootCoroutine(currentWeapon);
	}
	
	public Rect ComputePeepholeRect() {
		float peepholeActualSize; // El tamaño de la mirilla en pixels
		
		// The size is a fraction of the shorter screen side. For example, min(768, 1024) * 0.05 =
		// 38.4 px.
		if (settings.IsTabletOrDesktopComputer) peepholeActualSize = Mathf.Min(Screen.height, Screen.width) * peepholeSize;
		else peepholeActualSize = Mathf.Min(Screen.height, Screen.width) * peepholeIPhoneSize;
		
		Vector3 peepholePos;
		float x, y;
		Rect computedRect;
		
		if (!settings.IsBeginnerModeEnabled) {
			// Se está en modo normal (función clic)
			
            peepholePos = view.touchPosition;
			x = view.touchPosition.x - peepholeActualSize/2;
			float controlFactor = settings.IsTabletOrDesktopComputer ? peepholeIPadDistanceFactor : peepholeIPhoneDistanceFactor;
			// GUI y grows downward, so the screen y is flipped. The rect is also lifted by
			// peepholeActualSize * controlFactor so it sits above the finger. For example, 768 -
			// 300 - 38.4 * 1.5 = 410.4.
			y = Screen.height - view.touchPosition.y - peepholeActualSize * controlFactor;
			computedRect = new Rect(x, y, peepholeActualSize, peepholeActualSize);
		} else {
			// Se está en modo principiante (función de tecla)
			
            peepholePos = view.beginnerModePosition;
            // El eje x se determina con el touchPosition que coloca la mirilla en el lugar del
            // centro del feather.
            x = Mathf.Max(peepholePos.x - peepholeActualSize/2, 0);
            // Together with the Max above, this keeps the whole rect on screen.
            x = Mathf.Min(x, Screen.width - peepholeActualSize);
            
            // El eje y se determina con el beginnerModePosition que coloca la mirilla un poco más arriba del
            // centro del feather.
            y = Mathf.Max(Screen.height - peepholePos.y - peepholeActualSize/2, 0);
            y = Mathf.Min(y, Screen.height - peepholeActualSize);
            
            // Auto aim
            if (settings.IsBeginnerModeEnabled && currentWeapon != WeaponType.BZ) {
                // The scan keeps its result in fields, so it must start from infinity each frame,
                // or last frame's target would win.
                closestEnemyToPeepholePosition = new Vector3(Mathf.Infinity, Mathf.Infinity, 0);
                closestEnemyToPeepholeMagnitude = Mathf.Infinity;
                Vector3 peepholeCenterPosition = new Vector3(x + (peepholeActualSize / 2), y + (peepholeActualSize / 2));
                
                // Dependiendo del tipo de objeto, se comienza a buscar el enemigo más cercano.
                // El objeto closestEnemyPosition contiene la posición del Collider del enemigo
                // más cercano, para después comparar con el centro de la mirilla.
                ComputeClosestEntityToPeepHoleInEntityPool(level.ammoBoxPool, peepholeCenterPosition);
                ComputeClosestEntityToPeepHoleInEntityPool(level.healthBoxPool, peepholeCenterPosition);
                ComputeClosestEntityToPeepHoleInEntityPool(level.privatePool, peepholeCenterPosition);
                ComputeClosestEntityToPeepHoleInEntityPool(level.tankPool, peepholeCenterPosition);
                ComputeClosestEntityToPeepHoleInEntityPool(level.shellPool, peepholeCenterPosition);
                ComputeClosestEntityToPeepHoleInList(level.trainingBoxes, peepholeCenterPosition);
                
                // Si existe un enemigo en el rango, se procede ajustar el autoAim.
                if (closestEnemyToPeepholeMagnitude <= autoAimRadius) {
                    x = closestEnemyToPeepholePosition.x - peepholeActualSize / 2;
                    y = closestEnemyToPeepholePosition.y - peepholeActualSize / 2;
                }
            }
			
            computedRect = new Rect(x, y, peepholeActualSize, peepholeActualSize);
		}
		
		return computedRect;
	}
	
	/// <summary>
	/// This only lowers the closest* fields, and never resets them, so callers must reset those
	/// fields first. Dead privates, tanks and hummers and already-hit boxes are skipped.
	/// </summary>
	public void ComputeClosestEntityToPeepHoleInEntityPool(EntityPool entityPool, Vector3 peepholeCenterPosition) {
        // Se recorren todos los objetos no disponibles del pool.
        foreach (GameObject gameObject in entityPool.Unavailable) {
            // Si el enemigo está muerto, no se debe calcular.
            // Solo se calcularán los enemigos disponibles.
            
            if (gameObject != null && gameObject.gameObject.active == true) {
                // Matching uses exact object names, while shells match by tag. A renamed instance,
                // such as a "(Clone)" name, is ignored unless tagged Shell.
                if ((gameObject.name == "Private" && ((PrivateBehaviour)gameObject.GetComponent(typeof(PrivateBehaviour))).dead != true) ||
                    (gameObject.name == "Tank" && ((TankBehaviour)gameObject.GetComponent(typeof(TankBehaviour))).dead != true) ||
                    (gameObject.name == "Hummer" && ((HummerBehaviour)gameObject.GetComponent(typeof(HummerBehaviour))).dead != true) || 
                    (((gameObject.name == "AmmoBox" || gameObject.name == "HealthBox") && ((BoxBehaviour)gameObject.GetComponent(typeof(BoxBehaviour))).hit != true) ||
                     gameObject.tag == "Shell")) {
                    
                    Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
                        
                    // Comprobación de que el enemigo se encuentre dentro de la vista de la cámara
                    if (GeometryUtility.TestPlanesAABB(planes, gameObject.collider.bounds)) {
                        Vector3 screenPosition = Camera.main.WorldToScreenPoint(gameObject.transform.position);
                        
                        // La posición del Collider se convierte de 3D a 2D
                        Vector2 objectScreenPosition = new Vector2(screenPosition.x, Camera.main.pixelHeight - screenPosition.y);
                        
                        // Se calcula el punto extra sobre cada enemigo para poder colarle la bala por la cabeza.
                        if (gameObject.name == "Private") objectScreenPosition.y -= (privateAutoAimYAdjustmentFactor * Screen.height);
                        else if (gameObject.name == "Tank") objectScreenPosition.y -= (tankAutoAimYAdjustmentFactor * Screen.height);
                        else if (gameObject.name == "AmmoBox" || gameObject.name == "HealthBox") objectScreenPosition.y -= (boxAutoAimYAdjustmentFactor * Screen.height);
                        else if (gameObject.tag == "Shell") {
                            objectScreenPosition.x += (shellAutoAimXAdjustmentFactor * Screen.width);
                            objectScreenPosition.y -= (shellAutoAimYAdjustmentFactor * Screen.height);
                        }
                            
                        // La distancia entre el objeto del Collider y el centro del peephole se calcula con un
                        // resultado positivo (valor absoluto) para poder comparar cuál es el más cercano.
                        Vector2 tempPosition = objectScreenPosition - (Vector2) peepholeCenterPosition;
                        float tempMagnitude = tempPosition.magnitude;
                        
                        // Se compara si el enemigo calculado es el más cercano.
                        if (closestEnemyToPeepholeMagnitude > tempMagnitude) {
                            closestEnemyToPeepholePosition = objectScreenPosition;
                            closestEnemyToPeepholeMagnitude = tempMagnitude;
                        }
                    }
                }
            }
        }
	}
	
	/// <summary>
	/// Training boxes get no alive check and no aim offset.
	/// </summary>
	public void ComputeClosestEntityToPeepHoleInList(System.Collections.Generic.List<GameObject> entityList, Vector3 peepholeCenterPosition) {
        // Se recorre la lista del entrenamiento, el cual no utiliza Object Pools.
        foreach (GameObject gameObject in entityList) {
            if (gameObject != null) {
                Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
                    
                // Comprobación de que el enemigo se encuentre dentro de la vista de la cámara
                if (GeometryUtility.TestPlanesAABB(planes, gameObject.collider.bounds)) {
                    Vector3 screenPosition = Camera.main.WorldToScreenPoint(gameObject.transform.position);
                
                    // La posición del Collider se convierte de 3D a 2D
                    Vector2 objectScreenPosition = new Vector2(screenPosition.x, Camera.main.pixelHeight - screenPosition.y);
                    
                    // La distancia entre el objeto del Collider y el centro del peephole se calcula con un
                    // resultado positivo (valor absoluto) para poder comparar cuál es el más cercano.
                    Vector2 tempPosition = objectScreenPosition - (Vector2) peepholeCenterPosition;
                    float tempMagnitude = tempPosition.magnitude;
                    
                    // Se compara si el enemigo calculado es el más cercano.
                    if (closestEnemyToPeepholeMagnitude > tempMagnitude) {
                        closestEnemyToPeepholePosition = objectScreenPosition;
                        closestEnemyToPeepholeMagnitude = tempMagnitude;
                    }
                }
            }
        }
	}
	
	public void Update() {
		if (Time.timeScale <= 0 || wpEnabled == false) return;
		
		// Se calcula la dirección en la que está mirando el arma (hacia el targetPoint)
		Quaternion lookRotationDir = Quaternion.LookRotation(targetPoint - transform.position);
		
        // Se mueve el arma desde la rotación actual a la rotación con que se mira targetPoint, en
        // base al ángulo de acercamiento y al tiempo transcurrido.
        if (Time.deltaTime > 0) {
            float speedFactor = settings.IsBeginnerModeEnabled ? settings.PadSensitivity : 1.0f;
            // RotateTowards caps the turn at angularSpeed * speedFactor degrees per second of
            // frame time.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotationDir, Time.deltaTime * angularSpeed * speedFactor);
        }
        
        // Se mueve la luz del disparo al lado del cañón
        if (shootLight) {
            shootLight.transform.position = transform.position + transform.rotation * Vector3.forward;
            // Se toma la altura de la luz y se lleva a la misma altura que el player, de modo que no ilumine desde arriba.
            Vector3 shootLightPosition = shootLight.transform.position;
            // The light's height is flattened to the player's, so it never lights from above.
            shootLightPosition.y = player.transform.position.y;
            shootLight.transform.position = shootLightPosition;
        }
        
        if (status.isShootButtonDown) timeSinceLastButtonDown = Time.time;
        
        Debug.DrawLine(transform.position + transform.rotation * shootDelta, targetPoint, Color.white);
	}
	
	public void LateUpdate() {
        if (Time.timeScale <= 0) return;
        
        // In normal mode the target updates only while touching. Otherwise targetPoint keeps its
        // last value.
        if (!settings.IsBeginnerModeEnabled && view.isTargetTouch || settings.IsBeginnerModeEnabled) {
            peepholeRect = ComputePeepholeRect();
    		Vector2 peepholeCenter = peepholeRect.center;
            // The GUI y is flipped back, and farClipPlane is used as depth. targetPoint becomes
            // the far-plane point on the ray through the peephole centre.
            Vector3 peepholeCenterInScreenSpace = new Vector3 (peepholeCenter.x, Screen.height - peepholeCenter.y, player.camera.farClipPlane);
            targetPoint = player.camera.ScreenToWorldPoint(peepholeCenterInScreenSpace);
        }
	}
	
    public bool isChangeWeaponEnabled {get {
        return isOnChange == false;
    }}
    
	public WeaponType selectedWeapon {
		get { return currentWeapon; }
		set {
			if (isOnChange == false) {
				isOnChange = true;
				// This stops the old weapon's shoot loop. ChangeWeaponCoroutine starts the new one
				// only after the hide and show clips finish.
				StopAllCoroutines();
				WeaponType oldWeapon = currentWeapon;
	            currentWeapon = value;
				StartCoroutine(ChangeWeaponCoroutine(oldWeapon, currentWeapon));
			}
		}
	}
	
	public void OnGUI() {
        if (!settings.IsBeginnerModeEnabled && view.isTargetTouch || settings.IsBeginnerModeEnabled) {
		  if (!status.isDied && wpEnabled) GUI.DrawTexture(peepholeRect, GetPeepholeTexture(currentWeapon));
	   }
	}
    
	public float ammo { get {
		float ammo = 0;   
		switch (currentWeapon) {
			// This is a fraction of the maximum. For example, 30 / 60 gives 0.5.
			case WeaponType.AK: ammo = (AKAmmo / AKMaxAmmo); break;
			case WeaponType.MG: ammo = (MGAmmo / MGMaxAmmo); break;
			case WeaponType.BZ: ammo = (BZAmmo / BZMaxAmmo); break;
		}
		return ammo;
	}}
	
    public Vector3 shootDelta { get {
		Vector3 shootDelta = default(Vector3);
		switch (currentWeapon) {
			case WeaponType.AK: shootDelta = AKShootDelta; break;
			case WeaponType.MG: shootDelta = MGShootDelta; break;
			case WeaponType.BZ: shootDelta = BZShootDelta; break;
		}
		return shootDelta;
	}}
	
    public void StartShootCoroutine (WeaponType weapon) {
		switch (weapon) {
			case WeaponType.AK: StartCoroutine(AKShootControllerCoroutine()); break;
			case WeaponType.MG: StartCoroutine(MGShootControllerCoroutine()); break;
			case WeaponType.BZ: StartCoroutine(BZShootControllerCoroutine()); break;
		}
	}
	
    public string GetHideWeaponClipId (WeaponType weapon) {
		string clipId = null;
		switch (weapon) {
			case WeaponType.AK: clipId="leaveAK"; break;
			case WeaponType.MG: clipId="leaveMG"; break;
			case WeaponType.BZ: clipId="leaveBZ"; break;
		}
		return clipId;
	}
	
    public string GetShowWeaponClipId (WeaponType weapon) {
		string clipId = null;
		switch (weapon) {
			case WeaponType.AK: clipId="pickAK"; break;
			case WeaponType.MG: clipId="pickMG"; break;
			case WeaponType.BZ: clipId="pickBZ"; break;
		}
		return clipId;
	}
    
    public string GetIdleWeaponClipId (WeaponType weapon) {
		string clipId = null;
		switch (weapon) {
			case WeaponType.AK: clipId="idleAK"; break;
			case WeaponType.MG: clipId="idleMG"; break;
			case WeaponType.BZ: clipId="idleBZ"; break;
		}
		return clipId;
	}
	
    public Texture GetPeepholeTexture (WeaponType weapon) {
		Texture texture = null;
		switch (weapon) {
			case WeaponType.AK: texture=AKPeepholeTexture; break;
			case WeaponType.MG: texture=MGPeepholeTexture; break;
			case WeaponType.BZ: texture=BZPeepholeTexture; break;
		}
		return texture;
	}
	
	public void HideWeapons() {
		string clipId = GetHideWeaponClipId(currentWeapon);
        animation[clipId].speed = 0.5f;
		animation.Play(clipId);
	}
	
	public IEnumerator ShowWeapons () {
		string clipId = GetShowWeaponClipId(currentWeapon);
		animation.Play(clipId);
		yield return new WaitForSeconds(animation[clipId].length);
	}
	
	public IEnumerator ChangeWeaponCoroutine(WeaponType from, WeaponType to) {
		string hideId = GetHideWeaponClipId(from);
		string showId = GetShowWeaponClipId(to);
		string idleId = GetIdleWeaponClipId(to);
		
		animation.Play(hideId);
		yield return new WaitForSeconds(animation[hideId].length);
		animation.Play(showId);
		yield return new WaitForSeconds(animation[showId].length);
		
		// isOnChange is cleared before the new shoot loop starts, so a change is possible again as
		// soon as the new weapon can fire.
		isOnChange = false;
		
		animation.Play(idleId);
		StartShootCoroutine(to);
	}
	
	public IEnumerator BZShootControllerCoroutine () {
		while (true) {
			while (status.isShootButtonDown == false) yield return null;
			if (BZAmmo > 0) {
				// isOnChange stays true for the whole shot so that selectedWeapon rejects a weapon
				// change mid-shot.
				isOnChange = true;
				animation["shootBZ"].speed = 1.5f;
				animation.CrossFade("shootBZ");
				BZAmmo-=1;
                
				StartCoroutine(BZShootCoroutine());
				
				// Dividing by 1.5 matches the clip speed set above, so the wait equals the real
				// playback time.
				yield return new WaitForSeconds(animation["shootBZ"].length / 1.5f);
			
				animation.CrossFade("idleBZ");
				isOnChange = false;
			} else yield return null;
		}
	}
	
	public IEnumerator BZShootLightCoroutine () {
		float maxIntensity = 6f;
		float currentTime;
		
		float timestamp = Time.time;
		
		shootLight.light.intensity = maxIntensity;
		
		// Full intensity is held for one frame before the fade starts.
		yield return null;
		
		
		
		while (true) {
			currentTime = Time.time - timestamp;
			if (currentTime >= BZLightDecay) break;
			// The light fades linearly. For example, with a decay of 2 it is at 3 after 1 s.
			shootLight.light.intensity = (1 - (currentTime/BZLightDecay)) * maxIntensity;
			yield return null;
		}
		
		shootLight.light.intensity = 0;
	}
	
	
	public IEnumerator BZShootCoroutine () {
		// Se establece un lapso de tiempo para que el disparo coincida con el cañón
		yield return new WaitForSeconds (BZLightLapse);
		
		StartCoroutine (BZShootLightCoroutine ());
		
		Quaternion targetRotation = Quaternion.LookRotation (targetPoint - transform.position);
		GameObject bullet = (GameObject)Instantiate (BZBullet, transform.position + transform.rotation * BZShootDelta, targetRotation);
		
		//Mute Sound
        AudioSource audio = (AudioSource) bullet.GetComponent(typeof(AudioSource));
		audio.mute = !settings.IsAudioEnabled;
        
        (bullet.GetComponent(typeof(BZBulletController)) as BZBulletController).weapons = this;
		shotBullets++;
	}
	
	public IEnumerator MGShootControllerCoroutine () {
		while (true) {
            // Mientras no se esté pulsando la pantalla no se continúa
			while (status.isShootButtonDown == false) yield return null;
            
            float timestamp = Time.time;
            // The aim phase lasts 40% of the clip's length. For example, a 0.5 s clip gives 0.2 s.
            float timelapse = animation["aimMG"].length * 0.4f;
            
            animation["aimMG"].speed = 2;
            animation.CrossFade ("aimMG");
            
            while (status.isShootButtonPressed && Time.time - timestamp < timelapse) yield return null;
            
            // Each pass waits for one frame plus MGShootsLapse inside MGShootCoroutine. Ammo drops
            // after the bullet spawns. Releasing the button during the aim phase fires nothing.
            while (status.isShootButtonPressed && MGAmmo > 0) {
                animation.Play("shootMG");
                yield return StartCoroutine(MGShootCoroutine());
                MGAmmo--;
			}
            
            animation.CrossFade ("outMG");
            
            timestamp = Time.time;
            timelapse = animation["outMG"].length;
            
            while (status.isShootButtonDown == false && Time.time - timestamp < timelapse) yield return null;
		}
	}
	
	public IEnumerator MGShootCoroutine() {
		shootLight.light.intensity = 6;
		yield return null;
        
		Quaternion targetRotation = Quaternion.LookRotation (targetPoint - transform.position);
		GameObject bullet = (GameObject)Instantiate (MGBullet, transform.position + transform.rotation * MGShootDelta, targetRotation);
		
		//Mute Sound
        AudioSource audio = (AudioSource) bullet.GetComponent(typeof(AudioSource));
		audio.mute = !settings.IsAudioEnabled;
        
        (bullet.GetComponent(typeof(AKMGBulletBehaviour)) as AKMGBulletBehaviour).weapons = this;
		shotBullets++;
        
        shootLight.light.intensity = 0.0f;
        
        yield return new WaitForSeconds (MGShootsLapse);
	}
	
	public IEnumerator AKShootControllerCoroutine () {
		while (true) {
			while (status.isShootButtonDown == false) yield return null;
			// A string-started coroutine can be stopped by name. Each new press cancels a pending
			// AK shot, including its trailing idle crossfade, and fires again, so the fire rate
			// follows the press rate.
			StopCoroutine ("AKShootCoroutine");
			StartCoroutine ("AKShootCoroutine");
			
			yield return null;
		}
	}
	
	public IEnumerator AKShootCoroutine () {
		if (AKAmmo > 0) {
			shootLight.light.intensity = 6;
			animation.Play("shootAK");
			float timestamp = Time.time;
			AKAmmo-=1;
            
			Quaternion targetRotation = Quaternion.LookRotation (targetPoint - transform.position);
	        GameObject bullet = (GameObject)Instantiate (AKBullet, transform.position + transform.rotation * AKShootDelta, targetRotation);
		
			//Mute Sound
	        AudioSource audio = (AudioSource) bullet.GetComponent(typeof(AudioSource));
			audio.mute = !settings.IsAudioEnabled;
	        
	        shotBullets++;
	        
	        (bullet.GetComponent(typeof(AKMGBulletBehaviour)) as AKMGBulletBehaviour).weapons = this;
			
			yield return null;
			
			shootLight.light.intensity = 0f;
			
			// Para que la mano vuelva a bajar un poco antes del próximo disparo, si es que lo hay  
			animation["shootAK"].speed = 1.5f;
			// This waits for 75% of what remains of the clip's length since the shot. For example,
			// (0.6 - 0.02) * 0.75 = 0.435 s. The speed of 1.5 set above is not factored in.
			yield return new WaitForSeconds ((animation["shootAK"].length - (Time.time - timestamp)) * 0.75f);
			// Para devolver la mano rápidamente a la posición del apuntado después de 
			if (AKRepeatShootTime > 0) yield return new WaitForSeconds (AKRepeatShootTime - (Time.time - timeSinceLastButtonDown));
			animation.CrossFade("idleAK", 0.2f);	
		} else {
			// With no ammo, a press only plays the aim clip. A later press restarts this coroutine
			// and cuts the clip short.
			animation.Play("aimAK");
			yield return new WaitForSeconds(animation["aimAK"].length);
		}
	}
    
    public void ReportHitBullet () {
        hitBullets++;
    }
    
    public float hitRatio {get{
        float hits = hitBullets;
        float shots = shotBullets;
        // With no shots the ratio is 0. For example, 3 hits out of 4 shots gives 0.75.
        if (shots <= 0) return 0;
        return hits/shots;
    }}
}
