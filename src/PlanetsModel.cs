/*
 * Runs an n-body planet sandbox in Unity. It keeps every live planet, the count of player-added
 * planets and the pending collision merges in static fields, so the static methods can be called
 * from other scripts. Start loads a saved or default system and places this object's transform
 * (saved as the camera pose). Update then advances gravity at a throttled rate, after which it
 * applies the collision merges queued through registerCollision: colliding planets are destroyed
 * first, then their merged replacements are spawned. Snapshots go to ModuleGameDataManager or to a
 * KEY=value text file. Loaded systems are shifted so their average position sits at the origin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlanetsModel : MonoBehaviour {
	
	public const int ASTEROID_CLOUD_ID = -1;
	/// <summary>
	/// addNewAsteroidsCloud ignores any drag radius below this, so a tiny drag spawns no cloud.
	/// </summary>
	public const float MIN_CLOUD_RADIUS = 350f;
	
	/// <summary>
	/// Ascending mass table used three ways: as the one-based planet-type index table, as the band
	/// edges for default colours, and as the asteroid and sun thresholds for default materials.
	/// </summary>
	private static float[] AVAILABLE_MASSES = new float [] { 10, 100, 1000, 10000, 100000, 2500000 };
	public static float MIN_MASS = AVAILABLE_MASSES[0];
	public static float MAX_MASS = AVAILABLE_MASSES[AVAILABLE_MASSES.Length - 1];
	/// <summary>
	/// 2,500,000 * 75 = 187,500,000; at or above this a body gets the black-hole material and a
	/// black colour.
	/// </summary>
	public static float BLACK_HOLE_MASS = MAX_MASS * 75;
	
	/// <summary>
	/// Start copies one of these two into gravityForce, depending on which engine the user chose.
	/// </summary>
	private static float GRAVITY_FORCE_REALISTIC_ENGINE = 200f;
	private static float GRAVITY_FORCE_NICE_ENGINE = 0.051f;
	
	/// <summary>
	/// Hue degrees added per mass band in getDefaultColorForMass; 360 is the full hue circle.
	/// </summary>
	private static float DEFAULT_HSV_COLOR_STEP = 60;	
	private static float MAX_HSV_COLOR_VALUE = 360f;
	
	/// <summary>
	/// Scales the user's belt diffusion into the out-of-plane spread of asteroid positions.
	/// </summary>
	private static float CLOUD_Z_AXIS_DIFFUSION_FACTOR = 20f;
	
	/// <summary>
	/// Camera offset from the largest planet, used when a loaded file has no camera entries.
	/// getDefaultSaveData overwrites this and the rotation below.
	/// </summary>
	private static Vector3 INITIAL_CAMERA_DIFF_LOCATION = new Vector3(-1460.9246f, 956.8965f, -5823.389f);
	private static Quaternion INITIAL_CAMERA_ROTATION = new Quaternion(0.1f, 0.1f, 0f, 1.0f);
	
	/// <summary>
	/// Key prefixes for the KEY=value save file; per-planet keys get a _index suffix, and vector
	/// parts get _X/_Y/_Z/_W before it.
	/// </summary>
	private const string SAVE_LOAD_SKYBOX_MATERIAL = "SKYBOX_MATERIAL_ID";
	
	private const string SAVE_LOAD_PLANETS_COUNT = "PARAMETER_PARTICLES_COUNT";
	
	private const string SAVE_LOAD_PLANET_LOCATION = "PARAMETER_PARTICLE_LOCATION";
	private const string SAVE_LOAD_PLANET_SPEED = "PARAMETER_PARTICLE_VELOCITY";
	private const string SAVE_LOAD_PLANET_SCALE = "PARAMETER_PARTICLE_SCALE";
	private const string SAVE_LOAD_PLANET_MASS = "PARAMETER_PARTICLE_MASS";
	private const string SAVE_LOAD_PLANET_TRAIL_TIME = "PARAMETER_PARTICLE_TRAIL_TIME";
	private const string SAVE_LOAD_PLANET_MATERIAL_ID = "PARAMETER_PARTICLE_MATERIAL_ID";
	private const string SAVE_LOAD_PLANET_MANUALLY_ADDED = "PARAMETER_PARTICLE_MANUALLY_ADDED";
	
	private const string SAVE_LOAD_CAMERA_LOCATION = "CAMERA_LOCATION";
	private const string SAVE_LOAD_CAMERA_ROTATION = "CAMERA_ROTATION";
	
	
	
	private const string SAVE_LOAD_CAMERA_LOCATION_OLD = "VIEWPORT_CENTER_Y_ID";
	
	public Text UsedPlanetsText;
	/// <summary>
	/// Static copies of the inspector references, filled in Start so the static methods can reach
	/// them.
	/// </summary>
	public static Text UsedPlanetsTextStatic;

	
	public GameObject PlanetPrefab;
	public static GameObject PlanetPrefabStatic;


	/// <summary>
	/// Counts only planets flagged IsManuallyAdded; it is compared with the player's allowance and
	/// shown in UsedPlanetsText.
	/// </summary>
	private static int usedPlanets = 0;
	
	/// <summary>
	/// Stays 1 until Start picks the engine-specific constant.
	/// </summary>
	public static float gravityForce = 1f;
	public static bool IsRealisticEngineUsed = false;
	public static bool IsPaused = false;
	
	/// <summary>
	/// This component's GameObject; its transform is written into saves as the camera location and
	/// rotation.
	/// </summary>
	public static GameObject gameObjectStatic = null;
	public static List<Planet> planets = new List<Planet>();
	
	/// <summary>
	/// Makes an over-limit add alternate between a toast and the get-resources dialog.
	/// </summary>
	public static bool toastMessageAlreadyShown = false;
	
	/// <summary>
	/// Pending merges: each colliding planet maps to the merged PlanetData it will become. The map
	/// below is the reverse, mapping each merged result to all the planets it replaces. Both are
	/// emptied in Update.
	/// </summary>
	private static Dictionary<Planet, PlanetData> collidingToResult = new Dictionary<Planet, PlanetData>();
	private static Dictionary<PlanetData, List<Planet>> resultToColliding = new Dictionary<PlanetData, List<Planet>>();
	
	/// <summary>
	/// Frame throttle: the counter drops by one per frame, and a step runs when it reaches 0 or
	/// below. It is then reset to the delay.
	/// </summary>
	private static float AnimationSpeedCounter = 1.0f;
	private static float AnimationSpeedDelay = 1.0f;
	private static float AnimationSpeedFactor = 20.0f;
	
	void Start()
	{
		// The delay has to be computed before the first Update, or the default delay of 1 would be
		// used instead of the user's speed.
		updateAnimationSpeed();

		PlanetPrefabStatic = this.PlanetPrefab;
		gameObjectStatic = this.gameObject;
		UsedPlanetsTextStatic = this.UsedPlanetsText;
		// The engine choice is read only here, so changing it takes effect when this component
		// starts again.
		IsRealisticEngineUsed = UserDataUtils.useRealisticEngine();
		IsPaused = UserDataUtils.isPaused();

		if(IsRealisticEngineUsed)
		{
			gravityForce = GRAVITY_FORCE_REALISTIC_ENGINE;
		}
		else
		{
			gravityForce = GRAVITY_FORCE_NICE_ENGINE;
		}
		
		// initPlanets spawns through initPlanet, which refreshes the counter text as it goes. The
		// call after it covers a system with no manual planets.
		initPlanets();
		updateUsedPlanetsText();
	}
	
	void Update()
	{
		// With animation speed at 0 or below the delay is 20 or more, so nothing moves; pausing
		// likewise freezes physics and merges.
		if(IsPaused || AnimationSpeedDelay >= AnimationSpeedFactor)
		{
			return;
		}
		
		// Example with speed 0.9: delay = 2. The counter goes 1→0 (step, reset to 2), then 2→1
		// (skip), then 1→0 (step), so a step runs every second frame. With speed 1 the delay is 0
		// and a step runs every frame.
		AnimationSpeedCounter--;
		if(AnimationSpeedCounter > 0)
		{
			return;
		}
		AnimationSpeedCounter = AnimationSpeedDelay;

		
		if(IsRealisticEngineUsed)
		{
			calculateGravityInteractionRealistic();
		}
		else
		{
			calculateGravityInteractionOld();
		}
		
		// Colliding planets are removed before the merged ones are spawned, so the manual-planet
		// count drops before the merged planet's own manual flag adds one back.
		if(collidingToResult.Count > 0)
		{
			foreach(Planet planetForRemove in collidingToResult.Keys)
			{
				removePlanet(planetForRemove);
			}
			collidingToResult.Clear();
		}
		if(resultToColliding.Count > 0)
		{
			foreach(PlanetData planetData in resultToColliding.Keys)
			{
				// flash is true only for collision results; saved and newly added planets are
				// spawned without it.
				initPlanet(planetData, true);
			}
			resultToColliding.Clear();
		}
	} 

	
	/// <summary>
	/// pauseStatus is not read, so the system is saved both when the app is paused and when it
	/// resumes.
	/// </summary>
	void OnApplicationPause(Boolean pauseStatus)
	{
		Utils.debugLog("PLANETS MODEL: saving on application pause");
		saveGameData();
	}
	
	public int getUsedPlanets()
	{
		return usedPlanets;
	}
	
	public static void updateAnimationSpeed()
    {
		// Maps speed 1 to delay 0 (every frame) and speed 0 to delay 20 (frozen by the check in
		// Update). Values in between give a step every ceil(delay) frames.
		AnimationSpeedDelay = (1.0f - UserDataUtils.getAnimationSpeed()) * AnimationSpeedFactor;
    }
	
	/********************************* SAVE/LOAD/INIT  ********************************/
	private void initPlanets()
	{
		// Planets left over from an earlier run are destroyed, because the list and the counter
		// are static and would otherwise carry over.
		foreach(Planet planet in planets)
		{
			if(planet != null)
			{
				Destroy(planet.gameObject);
			}
		}		
		planets.Clear();
		
		usedPlanets = 0;
							
		SaveGameData saveData = null;
		object gameSpecificData = ModuleGameDataManager.getGameSpecificData();
		// The stored game data is used only if it is a SaveGameData; anything else falls back to
		// the built-in default system.
		if(gameSpecificData != null && gameSpecificData is SaveGameData)
		{
			saveData = (SaveGameData)gameSpecificData;
		}
		
		if(saveData == null)
		{
			//LOAD FIRST TIME GAME SAVE DATA HERE
			saveData = getDefaultSaveData();
		}
		else 
		{
			//post - process loaded data to be normalized (e.g. with planets added to the center)
			saveData = getNormalizedSaveGameData(saveData);
		}
		
		foreach(PlanetData pd in saveData.PlanetsData)
		{
			// Planets restored from a save go through initPlanet directly, which bypasses the
			// planet-limit check in addPlanet while still counting manual ones.
			initPlanet(pd, false);
		}
		showHidePlanetsTrails();
		
		//load camera location
		gameObject.transform.position = saveData.CameraLocation;
		gameObject.transform.rotation = saveData.CameraRotation;
		
		//load CameraTouchManager.cameraPoint
		Planet largestPlanet = getLargestPlanet();
		if(largestPlanet != null)
		{
			CameraTouchManager.cameraPoint = largestPlanet.Data.Location;
		}
		
		//load skybox (defaults are set upon module pulling the config)
		string skyboxId = saveData.SkyboxName;
		// A null skybox name falls back to the configured default skin.
		if(skyboxId == null)
		{
			skyboxId = GameConfigConstants.SkinsDefaultSkinId;
		}
		RenderSettings.skybox = PlanetsMaterials.getSkyboxMaterial(skyboxId);
		
	}
	
	private static SaveGameData getDefaultSaveData()
	{
		// Five fixed starter bodies. None is flagged manually added, so they do not use up the
		// player's planet allowance.
		PlanetData pd1 = new PlanetData(100000, new Vector3(-178.9813f, -244.8246f, 2006.311f), new Vector3(0.3568003f, 0.0001272412f, -0.6073966f), Vector3.zero, UserDataUtils.getPlanetTrailLength(), false, "PLANET_4");
		PlanetData pd2 = new PlanetData(1100, new Vector3(-3420.939f, -241.9355f, -180.9484f), new Vector3(-38.48071f, 0.1875228f, 57.9024f), Vector3.zero, UserDataUtils.getPlanetTrailLength(), false, "PLANET_3");
		PlanetData pd3 = new PlanetData(100, new Vector3(1228.078f, -247.3778f, 4660.184f), new Vector3(62.04071f, 0.06369253f, -26.98816f), Vector3.zero, UserDataUtils.getPlanetTrailLength(), false, "PLANET_6");
		PlanetData pd4 = new PlanetData(10, new Vector3(1655.142f, -247.788f, 1807.691f), new Vector3(-7.527343f, -0.1827228f, -70.36968f), Vector3.zero, UserDataUtils.getPlanetTrailLength(), false, PlanetsMaterials.ASTEROID);
		PlanetData pd5 = new PlanetData(10, new Vector3(22.35647f, 3785.164f, 3762.209f), new Vector3(51.99224f, -22.35422f, 44.94981f), Vector3.zero, UserDataUtils.getPlanetTrailLength(), false, PlanetsMaterials.ASTEROID);
		
		List<PlanetData> pds = new List<PlanetData>();
		pds.Add(pd1);
		pds.Add(pd2);
		pds.Add(pd3);
		pds.Add(pd4);
		pds.Add(pd5);
		
		Vector3 cameraLocation = new Vector3(4717.582f, 1159.709f, 5278.204f);
		// Records the camera's offset from the first, heaviest planet. A later file load with no
		// camera entries places the camera relative to its largest planet using this offset.
		INITIAL_CAMERA_DIFF_LOCATION = cameraLocation - pd1.Location;
		INITIAL_CAMERA_ROTATION = new Quaternion(-0.05524897f, 0.8741595f, -0.1024343f, -0.4714867f);
		return new SaveGameData(pds, cameraLocation, INITIAL_CAMERA_ROTATION, string.Empty);
		
	}

	/********************************* MANIPULATING PLANETS  ********************************/	
	public static void addNewPlanet(Vector3 position, Vector3 speed, Transform trans)
	{
		//get planet we want to orbit (either the largest one or the one closest to new planet)
		Planet orbitingPlanet = null;
		// The largest-mass option wins if both orbit options are on; with neither on, the new
		// planet keeps the speed it was given.
		if(UserDataUtils.isOrbitLargestMassEnabled())
		{
			orbitingPlanet = getLargestPlanet();
		}
		else if(UserDataUtils.isOrbitClosestPlanetEnabled())
		{
			orbitingPlanet = getClosestPlanetToLocation(position);
		}
		
		//get default mass for index and add planet
		float mass = getDefaultMassForPlanetIndex(MenuManager.planetToAddIndex);
		// Manual adds can fail when the allowance is used up; addPlanet then returns null and no
		// orbit is set.
		Planet addedPlanet = addPlanet(mass, position, speed, Vector3.zero, UserDataUtils.getPlanetTrailLength(), true);
		
		//orbit newly added planet
		if(addedPlanet != null && orbitingPlanet != null)
		{
			orbitPlanet(addedPlanet, orbitingPlanet, trans);
		}
	}
	
	public static void addNewAsteroidsCloud(Vector3 position, float cloudRadius, Transform trans)
	{
		// Returns before any random numbers are drawn or planets are created.
		if(cloudRadius < MIN_CLOUD_RADIUS)
		{
			return;
		}
		
		//get planet we want to orbit (either the largest one or the one closest to new planet)
		Planet orbitingPlanet = null;
		if(UserDataUtils.isOrbitLargestMassEnabled())
		{
			orbitingPlanet = getLargestPlanet();
		}
		else if(UserDataUtils.isOrbitClosestPlanetEnabled())
		{
			orbitingPlanet = getClosestPlanetToLocation(position);
		}
		
		
		//get planet cloud center and radii (local coordinates)
		Vector3 cloudCenterLocal = trans.InverseTransformPoint(position);
		float cloudSecondRadius;
		Vector3 orbitingPlanetCenterLocal;
		if(orbitingPlanet == null)
		{
			orbitingPlanetCenterLocal = cloudCenterLocal;
			// With no planet to orbit, the ring's inner radius is 0, so asteroids fill a disc of
			// cloudRadius around the pressed point.
			cloudSecondRadius = 0f;
		}
		else
		{
			orbitingPlanetCenterLocal = trans.InverseTransformPoint(orbitingPlanet.Data.Location);
			// With a planet to orbit, asteroids fill a ring around that planet. It runs from the
			// pressed point's distance to that distance plus cloudRadius, measured in local
			// coordinates.
			cloudSecondRadius = Vector3.Distance(orbitingPlanetCenterLocal, cloudCenterLocal);
		}
		
		
		int asteroidsBeltNumber = UserDataUtils.getAsteroidsBeltSize();
		float asteroidsBeltDiffusion = UserDataUtils.getAsteroidsBeltDiffusion();
		float trailLength = UserDataUtils.getPlanetTrailLength();
		for(int i = 0; i < asteroidsBeltNumber; i++)
		{
			//spawn in a disc or around the orbited planet
			double alpha = 2.0 * Math.PI * UnityEngine.Random.value;
			float r = cloudSecondRadius + cloudRadius * UnityEngine.Random.value;
			float dx = (float)(r * Math.Cos(alpha));
			float dy = (float)(r * Math.Sin(alpha));
			//take care of z the diffusion
			float dz = ((UnityEngine.Random.value * 2.0f * asteroidsBeltDiffusion) - asteroidsBeltDiffusion) * CLOUD_Z_AXIS_DIFFUSION_FACTOR;
			
			//get base planet mass
			float baseAsteroidMass = getDefaultMassForPlanetIndex(1);
			//generate planet mass relative to asteroid 1
			float mass = baseAsteroidMass * (1.0f + UnityEngine.Random.value);
			//add speed around its orbit center and asteroids belt
			Vector3 speed;
			if(orbitingPlanet == null)
			{
				speed = Vector3.zero;
			}
			else 
			{
				float speedX = (UnityEngine.Random.value * 2.0f * asteroidsBeltDiffusion) - asteroidsBeltDiffusion;
				float speedY = (UnityEngine.Random.value * 2.0f * asteroidsBeltDiffusion) - asteroidsBeltDiffusion;
				float speedZ = (UnityEngine.Random.value * 2.0f * asteroidsBeltDiffusion) - asteroidsBeltDiffusion;

				speed = trans.InverseTransformDirection(new Vector3(speedX, speedY, speedZ));
			}
			
			//object scale
			float cloudScale = getDefaultRadiusForMass(mass) * 2.0f;
			float scaleX = cloudScale * (0.2f + UnityEngine.Random.value);
			float scaleY = cloudScale * (0.2f + UnityEngine.Random.value);
			float scaleZ = cloudScale * (0.2f + UnityEngine.Random.value);
			
			//add new planet
			Vector3 newObjectPossition = trans.TransformPoint(new Vector3(orbitingPlanetCenterLocal.x + dx, orbitingPlanetCenterLocal.y + dy, orbitingPlanetCenterLocal.z + dz));
			// Cloud members are not manually added, so they are neither limited by nor counted
			// toward the player's allowance.
			Planet newPlanet = addPlanet(mass, newObjectPossition, speed, new Vector3(scaleX, scaleY, scaleZ), trailLength, false);
			
			if(newPlanet != null)
			{
				//rotate the asteroid
				newPlanet.transform.localRotation = UnityEngine.Random.rotation;
				
				//orbit asteroid around its cloud small planet center
				if(orbitingPlanet != null)
				{
					// Each orbit call also resets the orbited planet's speed, so it is adjusted
					// once for every asteroid added.
					orbitPlanet(newPlanet, orbitingPlanet, trans);
				}
			}
		}		
	}
	
	private static Planet addPlanet(float mass, Vector3 position, Vector3 speed, Vector3 scale, float trailTime, bool isManuallyAdded)
	{
		//max number of planets reached and not unlimited?
		int maxPlanetsForUser = ModuleGameDataManager.getPlayerStatisticIfAvailable(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS);
		if(isManuallyAdded && !isUnlimitedPlanetsUnlocked() && usedPlanets >= maxPlanetsForUser)
		{
	        // The first refused add shows a toast, and the next one opens the get-resources dialog
	        // and clears the flag; refusals keep alternating this way.
	        if (toastMessageAlreadyShown)
	        {
	            toastMessageAlreadyShown = false;
	            Utils.showConfirmationDialog(CoreConstants.ConfirmGetResourcesDialogPrefab);
	        }
	        else
	        {
	            ToastMessagesManager.setTextToDisplay("out of planets");
	            toastMessageAlreadyShown = true;
	        }
			return null;
		}
		if (isManuallyAdded)
		{
			// The planets-added statistic counts only successful manual adds; refused ones return
			// above.
			ModuleGameDataManager.addRemovePlayerStatistic(GameConfigConstants.PLAYER_STAT_PLANETS_ADDED, 1);
		}
		
		// A null material and zero scale are passed on as they are; initPlanet adds no defaults of
		// its own.
		PlanetData planetData = new PlanetData(mass, position, speed, scale, trailTime, isManuallyAdded, null);
		return initPlanet(planetData, false);
	}
	
	public static bool isUnlimitedPlanetsUnlocked()
	{
		return ModuleGameDataManager.isItemUnlocked(GameConfigConstants.SHOP_ITEM_UNLIMITED_PLANETS);
	}	
	
	private static Planet initPlanet(PlanetData planetData, bool flash)
	{
		// Every spawned planet comes from the prefab captured in Start, so this must not run
		// before Start.
		GameObject newPlanet = Instantiate(PlanetPrefabStatic);
		Planet planet = newPlanet.GetComponent<Planet>();
		if(planet != null)
		{
			planet.init(planetData, flash);
			planets.Add(planet);
			
			if(planetData.IsManuallyAdded)
			{
				// Only manual planets raise the counter; removePlanet lowers it under the same
				// flag.
				usedPlanets++;
				updateUsedPlanetsText();
			}
		}
		
		return planet;
	}
	
	private static void updateUsedPlanetsText()
	{
		if(UsedPlanetsTextStatic != null)
		{
			if(isUnlimitedPlanetsUnlocked())
			{
				// With unlimited planets only the count is shown; otherwise it is shown as
				// "used/max", e.g. "3/10".
				UsedPlanetsTextStatic.text = usedPlanets.ToString();
			}
			else
			{
				int maxPlanetsForUser = ModuleGameDataManager.getPlayerStatisticIfAvailable(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS);
				UsedPlanetsTextStatic.text = usedPlanets.ToString() + "/" + maxPlanetsForUser.ToString();
			}
		}
	}
	
    public static void removePlanet(Planet planetToRemove)
    {
		// Planets not in the list are ignored, so removing the same planet twice (as Update can
		// for merged groups) changes nothing the second time.
		if(planetToRemove != null && planets.Contains(planetToRemove))
    	{
			// The counter is never lowered below 0.
			if(planetToRemove.Data.IsManuallyAdded && usedPlanets > 0)
			{
				usedPlanets--;
				updateUsedPlanetsText();
			}
			
			planets.Remove(planetToRemove);
			Destroy(planetToRemove.gameObject);
    	}
    }
	
	public void removeAllPlanets()
	{
		foreach(Planet planetToRemove in planets)
		{
			if(planetToRemove != null)
			{
				Destroy(planetToRemove.gameObject);
			}
		}
		planets.Clear();
		usedPlanets = 0;
		updateUsedPlanetsText();
	}

	public void removeAllPlanetsOutsideViewport()
	{
		// Targets are gathered first because removePlanet edits the planets list, which cannot
		// change while it is being enumerated.
		List<Planet> planetsToRemove = new List<Planet>();
		foreach(Planet planetToRemove in planets)
		{
			MeshRenderer mr = planetToRemove.GetComponent<MeshRenderer>();
			// isVisible is false when no camera renders the mesh; planets without a MeshRenderer
			// are kept.
			if(mr != null && !mr.isVisible)
			{
				planetsToRemove.Add(planetToRemove);
			}
		}
		foreach(Planet planetToRemove in planetsToRemove)
		{
			removePlanet(planetToRemove);
		}
	}


    private void calculateGravityInteractionRealistic()
    {
		// First pass: every body's net force is computed from positions that have not yet moved
		// this step, so the list order does not bias the result.
		for(int i = 0; i < planets.Count; i++)
		{
			Planet body1 = planets[i];
			body1.Data.Force = Vector3.zero;

			for(int j = 0; j < planets.Count; j++)
			{
				Planet body2 = planets[j];
			
			    if (i != j)
				{	
					Vector3 distVector = ((Vector3)body2.Data.Location - (Vector3)body1.Data.Location);
					float mag = distVector.magnitude;
					
					// The magnitude cannot be 0 for when they are closer then 1 unit of distance
					if(mag < 1)
					{
						// Clamping the distance to 1 avoids dividing by zero and caps the pull
						// between overlapping bodies.
						mag = 1;
					}
					
					// Newton's law F = G m1 m2 / r². Dividing distVector by mag makes it a unit
					// direction, so the force points from body1 toward body2.
					float forceMagnitude = gravityForce * body1.Data.Mass * body2.Data.Mass / (mag*mag);
					body1.Data.Force += forceMagnitude * distVector / mag;
			    }
			}
			
		}
		
		// Second pass: velocity gains force/mass, and position gains velocity, once per throttled
		// step with no frame-time scaling.
		foreach(Planet body in planets)
		{
			body.Data.Speed += (Vector3)body.Data.Force / body.Data.Mass;

			body.Data.Location += (Vector3)body.Data.Speed;

			body.transform.position = body.Data.Location;
		}
    }

    protected void calculateGravityInteractionOld()
    {
		// Each pair is visited once and both bodies are updated from it. Speeds change during the
		// loop, but positions change only after it.
		for(int i=0; i < planets.Count-1; i++)
		{
			for(int j=i+1; j < planets.Count; j++)
			{
				Planet body1 = planets[i];
				Planet body2 = planets[j];
				
				// Calculate the exerted force
				Vector3 distVector = ((Vector3)body2.Data.Location - (Vector3)body1.Data.Location);
				float mag = distVector.magnitude;
				float magSquared = mag * mag;
				// Pairs closer than about 1e-5 units exert no pull on each other.
				if(magSquared > 1e-10)
				{
					// Force exerted by Body2 on Body1
					float forceMagnitude = gravityForce * body2.Data.Mass / magSquared;
					body1.Data.Speed += forceMagnitude * distVector;
	
				
					// Force exerted by Body1 on body2
					forceMagnitude = gravityForce * body1.Data.Mass / magSquared;
					body2.Data.Speed -= forceMagnitude * distVector;
				}
			}
		}
		
		foreach(Planet body in planets)
		{
			if(body != null)
			{
				//apply gravity effect for masses
				body.Data.Location += (Vector3)body.Data.Speed;
				
				body.transform.position = body.Data.Location;
				
			}
		}
    }
	
	
	public static void showHidePlanetsTrails()
	{
		foreach(Planet planet in planets)
		{
			planet.showHidePlanetTrails();
		}
	}
	
	/********************************* COLLIDING MANIPULATIONS ********************************/
	
	/* more of a "logarithmic" nature seems more fit for our planets} */
	public static float getDefaultRadiusForMass(float mass)
	{
		// Natural log, scaled by 50: mass 10 gives ≈115, mass 100000 gives ≈576. Masses of 1 or
		// less (and 0, whose log is -infinity) are clamped to 0.6.
		float radius = (Mathf.Log(Mathf.Abs(mass)) * 50f);
		if(radius < 0.6f)
		{
			radius = 0.6f;
		}
		return radius;
	}
	
	public static string getDefaultMaterialIdForMass(float mass)
	{
		// Below 100 a body is an asteroid; from 2,500,000 up to the black-hole mass it is a sun;
		// from 187,500,000 up it is a black hole. Anything else gets a random planet material.
		if(mass < AVAILABLE_MASSES[1])
		{
			return PlanetsMaterials.ASTEROID;
		}
		else if(mass >= AVAILABLE_MASSES[AVAILABLE_MASSES.Length - 1] && mass < BLACK_HOLE_MASS)
		{
			return PlanetsMaterials.SUN;
		}
		else if(mass >= BLACK_HOLE_MASS)
		{
			return PlanetsMaterials.BLACK_HOLE;
		}
		
		return PlanetsMaterials.getRandomPlanetMaterialId();
	}
	
	public static Color getDefaultColorForMass(float mass)
	{
		float massAbs = Mathf.Abs(mass);
		
		if(massAbs < MIN_MASS)
		{
			return Color.white;
		}
		else if(massAbs >= BLACK_HOLE_MASS)
		{
			// Reaching black-hole mass also sets the black-hole-created player statistic, each
			// time a colour is requested.
			ModuleGameDataManager.setPlayerStatistics(GameConfigConstants.PLAYER_STAT_BLACK_HOLE_CREATED, 1);
			return Color.black;
		}
		
		//calculate Hue
		float hue = DEFAULT_HSV_COLOR_STEP;
		// The hue starts at 60° and gains a full 60° for each table edge the mass is above. Inside
		// its band the 60° is scaled by the mass's linear position. Example, mass 550: above 100
		// gives 120°; in 100–1000 it gets 60*450/900 = 30°; total 150°, i.e. 150/360 ≈ 0.417. Mass
		// 10 gives 60°.
		for(int i = 1; i < AVAILABLE_MASSES.Length; i++)
		{
			float massRight = AVAILABLE_MASSES[i];
			if(massAbs > massRight)
			{
				hue += DEFAULT_HSV_COLOR_STEP;
			}
			else
			{
				float massLeft = AVAILABLE_MASSES[i-1];
				float percentOfProgressPerSector = (DEFAULT_HSV_COLOR_STEP * (massAbs - massLeft))/(massRight - massLeft);
				hue += percentOfProgressPerSector;
				break;
			}
		}
		// A mass above 2,500,000 passes all five edges and reaches 360°, which maps to hue 1.0,
		// the same red as 0.
		if(hue > MAX_HSV_COLOR_VALUE)
		{
			hue = MAX_HSV_COLOR_VALUE;
		}
		
		return Color.HSVToRGB(hue/MAX_HSV_COLOR_VALUE , 1f, 1f);
	}
	
	public static float getDefaultMassForPlanetIndex(int oneBasedPlanetIndex)
	{
		// Out-of-range indexes fall back to the smallest mass instead of throwing.
		if(oneBasedPlanetIndex < 1 || oneBasedPlanetIndex > AVAILABLE_MASSES.Length)
		{
			return AVAILABLE_MASSES[0];
		}
		else
		{
			return AVAILABLE_MASSES[oneBasedPlanetIndex - 1];
		}
	}
	
	
	//stops planets from flying from scene
	public static void stopPlanetShifts()
	{
		// Removes the system's common drift by subtracting the mass-weighted mean velocity from
		// every body. Example: mass 1 at speed (2,0,0) and mass 3 at rest give 2/4 = 0.5, leaving
		// speeds 1.5 and -0.5, so total momentum is 0.
		Vector3 systemImpulse = Vector3.zero;
		float systemMass = 0.0f;
		
		foreach(Planet planet in planets)
		{
			systemImpulse = systemImpulse + ((Vector3)planet.Data.Speed * planet.Data.Mass);
			systemMass += planet.Data.Mass;
		}
		
		// An empty system, or one whose masses sum to 0, is left unchanged.
		if(systemMass != 0.0f)
		{
			foreach(Planet planet in planets)
			{
				planet.Data.Speed -= systemImpulse / systemMass;
			}
		}
	}
	
	
	public static void orbitPlanet(Planet planet, Planet planetToOrbit, Transform trans)
	{
		if(planet == null || planetToOrbit == null || planetToOrbit == planet)
		{
			return;
		}
		
		// Works in trans's local frame and uses only the local x-y separation, so the resulting
		// orbit lies in that plane and both local z speeds are set to 0.
		Vector3 point1 = trans.InverseTransformPoint(planet.Data.Location);
		Vector3 point2 = trans.InverseTransformPoint(planetToOrbit.Data.Location);

		Vector3 velocity1 = trans.InverseTransformDirection(planet.Data.Speed);
		Vector3 velocity2 = trans.InverseTransformDirection(planetToOrbit.Data.Speed);

		float dist = 0f;
		float massSum = 0f;
		float velPositiveX;
		float velPositiveY;
		float grav;
		dist = Mathf.Sqrt(Mathf.Pow(point1.x - point2.x, 2) + Mathf.Pow(point1.y - point2.y, 2));
		// Bodies at the same local x-y point, or with a zero total mass, keep their speeds.
		if(dist < 1e-20)
		{
			return;
		}
		massSum = planet.Data.Mass + planetToOrbit.Data.Mass;
		if(massSum < 1e-100)
		{
			return;
		}
		// The perpendicular vector (velPositiveY, velPositiveX) has length sqrt(G/M). Scaling it
		// by the partner masses gives a relative speed of sqrt(G*M) regardless of distance. That
		// is the circular speed under the non-realistic update, whose pull falls off as 1/r.
		grav = Mathf.Sqrt(gravityForce / massSum) / dist;	// optimize two calcs to one
		velPositiveX = grav * (point1.x - point2.x);
		velPositiveY = grav * (point2.y - point1.y);
		// Both new speeds are built around the orbited planet's old velocity, so the pair's total
		// x-y momentum is M times that velocity. The added planet's former speed is discarded.
		velocity1.x = velocity2.x - velPositiveY * planetToOrbit.Data.Mass;
		velocity1.y = velocity2.y - velPositiveX * planetToOrbit.Data.Mass;
		velocity1.z = 0f;
		velocity2.x = velocity2.x + velPositiveY * planet.Data.Mass;
		velocity2.y = velocity2.y + velPositiveX * planet.Data.Mass;
		velocity2.z = 0f;
		
		Vector3 v1 = trans.TransformDirection(velocity1);
		Vector3 v2 = trans.TransformDirection(velocity2);

		planet.Data.Speed = v1;
		planetToOrbit.Data.Speed = v2;
	}

	public static Planet getLargestPlanet()
	{
		Planet biggest = null;
		foreach (Planet planet in planets)
		{
			// Ties keep the earlier planet; an empty list gives null.
			if(biggest == null || planet.Data.Mass > biggest.Data.Mass)
			{
				biggest = planet;
			}
		}
		
		return biggest;	
	}
	
	public static PlanetData getLargestPlanetData(List<PlanetData> list)
	{
		PlanetData biggest = null;
		foreach (PlanetData planetData in list)
		{
			if(biggest == null || planetData.Mass > biggest.Mass)
			{
				biggest = planetData;
			}
		}
		
		return biggest;	
	}
	
	public static Planet getClosestPlanetToLocation(Vector3 location)
	{
		float minLength = float.MaxValue;
		Planet closestPlanet = null;
		foreach (Planet planet in planets)
		{
			float distance = (planet.Data.Location - location).magnitude;
			// An empty list gives null; ties keep the earlier planet.
			if(closestPlanet == null || distance < minLength)
			{
				closestPlanet = planet;
				minLength = distance;
			}
		}
		
		return closestPlanet;
	}
	
	/// <summary>
	/// Groups simultaneous contacts into merge sets. If one member of a pair is already queued, its
	/// pending result is merged with the other body. If both are queued in different sets, the two
	/// results and their planet lists are combined. A pair already sharing one result is left
	/// alone, so both bodies reporting the same contact queue it only once.
	/// </summary>
	public static void registerCollision(Planet planet1, Planet planet2)
	{
		bool planet1Registered = collidingToResult.ContainsKey(planet1);
		bool planet2Registered = collidingToResult.ContainsKey(planet2);
		List<Planet> resultingPlanetCollidingItems = null;
		PlanetData resultingPlanet = null;
		
		//if both are already registered
		if(planet1Registered && planet2Registered)
		{
			//do nothing if collision with each other
			PlanetData resultPlanet1 = collidingToResult[planet1];
			PlanetData resultPlanet2 = collidingToResult[planet2];
			//2 and more planets collided at once and both are already registered for a collision
			if(resultPlanet1 != resultPlanet2)
			{
				//get new collided planet mass
				resultingPlanet = getResultingCollisionPlanet(resultPlanet1, resultPlanet2);

				//we need to remove both planets from tempCollisions and add 3 to resultToColliding
				List<Planet> toCollideForResult1 = resultToColliding[resultPlanet1];
				List<Planet> toCollideForResult2 = resultToColliding[resultPlanet2];

				// The old result keys are dropped so only the combined result is spawned; the new
				// key is added further down.
				resultToColliding.Remove(resultPlanet1);
				resultToColliding.Remove(resultPlanet2);
				
				toCollideForResult1.AddRange(toCollideForResult2);
				resultingPlanetCollidingItems = toCollideForResult1;
			}
		}
		//only planet1 was already registration with tempCollisions
		else if(planet1Registered)
		{
			//we need to add new registration for planet2 with correct result and original planet1
			PlanetData resultPlanet1 = collidingToResult[planet1];
			resultingPlanet = getResultingCollisionPlanet(resultPlanet1, planet2.Data);
			
			List<Planet> toCollideForResult = resultToColliding[resultPlanet1];
			resultToColliding.Remove(resultPlanet1);
			
			toCollideForResult.Add(planet2);
			resultingPlanetCollidingItems = toCollideForResult;
		}
		//only planet2 was already registered for collision
		else if(planet2Registered)
		{
			//we need to add new registration for planet1 with correct result and original planet2
			PlanetData resultPlanet2 = collidingToResult[planet2];
			resultingPlanet = getResultingCollisionPlanet(resultPlanet2, planet1.Data);
			
			List<Planet> toCollideForResult = resultToColliding[resultPlanet2];
			resultToColliding.Remove(resultPlanet2);
			
			toCollideForResult.Add(planet1);
			resultingPlanetCollidingItems = toCollideForResult;
		}
		//no planet was registered yet for collision
		else
		{
			//just create new registrations for chose 2 planets
			resultingPlanet = getResultingCollisionPlanet(planet1.Data, planet2.Data);
			resultingPlanetCollidingItems = new List<Planet>();
			resultingPlanetCollidingItems.Add(planet1);
			resultingPlanetCollidingItems.Add(planet2);
		}
		
		// Every planet in the combined list is pointed at the new result, so later contacts with
		// any of them extend the same merge.
		if(resultingPlanet != null && resultingPlanetCollidingItems != null && resultingPlanetCollidingItems.Count > 0)
		{
			resultToColliding[resultingPlanet] = resultingPlanetCollidingItems;
			foreach(Planet p in resultingPlanetCollidingItems)
			{
				collidingToResult[p] = resultingPlanet;
			}
		}
	}
	
	private static PlanetData getResultingCollisionPlanet(PlanetData planet1, PlanetData planet2)
	{
		// A zero total mass gives no result, and the pair is not queued.
		float massResult = planet1.Mass + planet2.Mass;
		
		if(massResult != 0)
		{
			Vector3 trans = (Vector3)planet2.Location - (Vector3)planet1.Location;
			float massRate = planet2.Mass/massResult; 
			// Centre of mass. Example: mass 10 at the origin and mass 30 at (4,0,0) give 0 + 4 *
			// 30/40 = 3, i.e. (3,0,0).
			Vector3 positionResult = planet1.Location + (trans * massRate);
			
			Vector3 velocityResult = getVelocityAfterImpact(planet1.Speed, planet1.Mass, planet2.Speed, planet2.Mass);

			// The merged body counts as manual if either part was, so it still uses up allowance
			// after the parts are removed.
			bool isManuallyAdded = planet1.IsManuallyAdded || planet2.IsManuallyAdded;

			//collided planets use the material of the one with higher mass, unless the mass predefines the result (e.g. sun or black hole)
			string materialId = getDefaultMaterialIdForMass(massResult);
			if(!PlanetsMaterials.BLACK_HOLE.Equals(materialId) && !PlanetsMaterials.SUN.Equals(materialId))
			{
				// Sun and black-hole results keep their fixed materials; otherwise the heavier
				// part's material is kept, and the second part's on equal masses.
				materialId = planet1.Mass > planet2.Mass ? planet1.MaterialId : planet2.MaterialId;
			} 
			
			return new PlanetData(massResult, positionResult, velocityResult, Vector3.zero, UserDataUtils.getPlanetTrailLength(), isManuallyAdded, materialId);
		}
		else
		{
			return null;
		}
	}
	
	private static Vector3 getVelocityAfterImpact(Vector3 velocity1, float mass1, Vector3 velocity2, float mass2)
	{
		// Perfectly inelastic impact conserves momentum. Example: 10 at (3,0,0) and 30 at (-1,0,0)
		// give (30 - 30)/40 = 0.
		return ((velocity1 * mass1) + (velocity2 * mass2)) / (mass1 + mass2);
	}
	
	/********************************* SAVE / LOAD TO/FROM FILE ********************************/
	
	
	private static SaveGameData getSaveGameData()
	{
		List<PlanetData> data = new List<PlanetData>();
		foreach(Planet planet in planets)
		{
			data.Add(planet.Data);
		}
		
		// The current save's name is kept so re-saving does not rename it; with none, an empty
		// name is used.
		string saveName = null;
		object gameSpecificData = ModuleGameDataManager.getGameSpecificData();
		if(gameSpecificData != null && gameSpecificData is SaveGameData)
		{
			saveName = ((SaveGameData)gameSpecificData).SaveName;
		}
		if(saveName == null)
		{
			saveName = string.Empty;
		}
		
		// The camera pose is read from gameObjectStatic, so this needs Start to have run.
		return new SaveGameData(data, gameObjectStatic.transform.position, gameObjectStatic.transform.rotation, saveName); 
	}
	
	public void saveGameData()
	{
		saveGameDataStatic();
	}
	
	public static void saveGameDataStatic()
	{
		SaveGameData saveGameData = getSaveGameData();
		ModuleGameDataManager.setGameSpecificData(saveGameData);
	}
	
	public static void saveGameDataInFile(string fileName)
	{
		SaveGameData saveGameData = getSaveGameData();

		List<string> saveGameEntries = new List<string>();
		// Index -1 leaves the _index suffix off, giving global keys such as
		// SKYBOX_MATERIAL_ID=value.
		addSaveData(SAVE_LOAD_SKYBOX_MATERIAL, -1, saveGameData.SkyboxName, saveGameEntries);
		int particlesCount = saveGameData.PlanetsData.Count;
		addSaveData(SAVE_LOAD_PLANETS_COUNT, -1, particlesCount.ToString(), saveGameEntries);
		for(int i = 0; i < particlesCount; i++)
		{
			PlanetData planet = saveGameData.PlanetsData[i];
			// Vector parts become keys such as PARAMETER_PARTICLE_LOCATION_X_0; the camera's
			// become CAMERA_LOCATION_X.
			addSaveVectorData(planet.Location, SAVE_LOAD_PLANET_LOCATION, i, saveGameEntries);
			addSaveVectorData(planet.Speed, SAVE_LOAD_PLANET_SPEED, i, saveGameEntries);
			addSaveVectorData(planet.Scale, SAVE_LOAD_PLANET_SCALE, i, saveGameEntries);
			addSaveData(SAVE_LOAD_PLANET_MASS, i, planet.Mass.ToString(), saveGameEntries);
			addSaveData(SAVE_LOAD_PLANET_TRAIL_TIME, i, planet.TrailTime.ToString(), saveGameEntries);
			addSaveData(SAVE_LOAD_PLANET_MANUALLY_ADDED, i, planet.IsManuallyAdded.ToString(), saveGameEntries);
			addSaveData(SAVE_LOAD_PLANET_MATERIAL_ID, i, planet.MaterialId, saveGameEntries);
		}
		addSaveVectorData(saveGameData.CameraLocation, SAVE_LOAD_CAMERA_LOCATION, -1, saveGameEntries);
		addSaveQuaternionData(saveGameData.CameraRotation, SAVE_LOAD_CAMERA_ROTATION, -1, saveGameEntries);
		
		string fullFileName = Utils.getFullStorageFileName(fileName, Utils.SAVE_FILE_EXTENSION);
		//create file it it is not existing or reset it if it is existing (by creating it again and closing it)
		if(!System.IO.File.Exists(fullFileName))
		{
			System.IO.StreamWriter sw = System.IO.File.CreateText(fullFileName);
			sw.Close();
		}
		// The whole file is replaced by the new lines; nothing from a previous save remains.
		System.IO.File.WriteAllLines(fullFileName, saveGameEntries.ToArray());
	}
	
	public static SaveGameData loadGameDataFromFile(string fileName)
	{
		try
		{
			string fullFileName = Utils.getFullStorageFileName(fileName, Utils.SAVE_FILE_EXTENSION);
			string[] dataRows = System.IO.File.ReadAllLines(fullFileName);
			return loadGameDataFromDataRows(dataRows, fileName);
		}
		catch(Exception e)
		{
			// A missing or unreadable file is logged and reported to the caller as null.
			Utils.logError(e);
			//this is a load from a file which may not exist
			return null;
		}
	}
	
	public static SaveGameData loadGameDataFromDataRows(string[] dataRows, string saveName)
	{
		try
		{
			Dictionary<string, string> fileData = new Dictionary<string, string>();
			foreach (string data in dataRows)
			{
				int separatorIndex = data.IndexOf('=');
				// A line is used only when '=' is past its first character and a value follows.
				// Splitting at the first '=' lets values contain '='. A repeated key makes Add
				// throw, and the whole load returns null.
				if(separatorIndex > 0 && (separatorIndex + 1) < data.Length)
				{
					string key = data.Substring(0, separatorIndex);
					string value = data.Substring(separatorIndex + 1);
					fileData.Add(key, value);
				}
			}
			
			string skybox = GameConfigConstants.SkinsDefaultSkinId;
			if(fileData.ContainsKey(SAVE_LOAD_SKYBOX_MATERIAL))
			{
				skybox = fileData[SAVE_LOAD_SKYBOX_MATERIAL];
			}
			
			List<PlanetData> planets = new List<PlanetData>();
			// The planet count is the only required key; without it the lookup throws and the load
			// returns null.
			int particlesCount = Utils.getIntValue(fileData[SAVE_LOAD_PLANETS_COUNT]);
			for(int i = 0; i < particlesCount; i++)
			{
				Vector3 planetLocation = getVectorData(SAVE_LOAD_PLANET_LOCATION, i, fileData);
				Vector3 planetSpeed = getVectorData(SAVE_LOAD_PLANET_SPEED, i, fileData);
				Vector3 planetScale = getVectorData(SAVE_LOAD_PLANET_SCALE, i, fileData);
				// Missing entries get defaults: zero vectors, mass 1, trail time 1, not manual,
				// and a random planet material.
				float planetMass = Utils.getFloatValue(getSaveData(SAVE_LOAD_PLANET_MASS, i, "1", fileData));
				float planetTrailTime = Utils.getFloatValue(getSaveData(SAVE_LOAD_PLANET_TRAIL_TIME, i, "1", fileData));
				bool planetIsManuallyAdded = Utils.getBoolValue(getSaveData(SAVE_LOAD_PLANET_MANUALLY_ADDED, i, "false", fileData));
				string planetMaterialId = getSaveData(SAVE_LOAD_PLANET_MATERIAL_ID, i, PlanetsMaterials.getRandomPlanetMaterialId(), fileData);
				
				PlanetData planet = new PlanetData(planetMass, planetLocation, planetSpeed, planetScale, planetTrailTime, planetIsManuallyAdded, planetMaterialId);
				planets.Add(planet);
			}
			
			Vector3 cameraLocation = getVectorData(SAVE_LOAD_CAMERA_LOCATION, -1, fileData);
			Quaternion cameraRotation = getQuaternionData(SAVE_LOAD_CAMERA_ROTATION, -1, fileData);
			
			// Missing camera keys read as all zeros, so the camera is placed at the largest planet
			// plus the stored offset. A file with no planets then fails here and returns null.
			if(cameraLocation == Vector3.zero && cameraRotation.x == 0f && cameraRotation.y == 0f && cameraRotation.z == 0f && cameraRotation.w == 0f)
			{
				PlanetData largestPlanet = getLargestPlanetData(planets);
				cameraLocation = largestPlanet.Location + INITIAL_CAMERA_DIFF_LOCATION;
				cameraRotation = INITIAL_CAMERA_ROTATION;
			}
			
			// Loaded systems are centred the same way as those restored in initPlanets.
			return getNormalizedSaveGameData(new SaveGameData(planets, cameraLocation, cameraRotation, saveName) { SkyboxName = skybox });
		}
		catch(Exception e)
		{
			Utils.logError(e);
			//this is a load from a file which may not exist
			return null;
		}
	}
	
	private static void addSaveData(string idPrefix, int index, string value, List<string> saveGameEntries)
	{
		string key = getSaveKey(idPrefix, index);
		saveGameEntries.Add(getSaveEntry(key, value));
	}

		
	private static string getSaveData(string idPrefix, int index, string defaultValue, Dictionary<string, string> fileData)
	{
		string key = getSaveKey(idPrefix, index);
		return getDictionayEntry(key, defaultValue, fileData);
	}
	
	// Vector3 save / load
	private static void addSaveVectorData(Vector3 vector, string idPrefix, int index, List<string> saveGameEntries)
	{
		saveGameEntries.Add(getSaveVectorEntry(idPrefix, "x", index, vector.x));
		saveGameEntries.Add(getSaveVectorEntry(idPrefix, "y", index, vector.y));
		saveGameEntries.Add(getSaveVectorEntry(idPrefix, "z", index, vector.z));
	}

	private static Vector3 getVectorData(string idPrefix, int index, Dictionary<string, string> fileData)
	{
		string xLoad = getDictionayEntry(getSaveVectorKey(idPrefix, "x", index), "0", fileData);
    	string yLoad = getDictionayEntry(getSaveVectorKey(idPrefix, "y", index), "0", fileData);
    	string zLoad = getDictionayEntry(getSaveVectorKey(idPrefix, "z", index), "0", fileData);
    	return new Vector3(Utils.getFloatValue(xLoad), Utils.getFloatValue(yLoad), Utils.getFloatValue(zLoad));
	}
	
	// Quaternion save / load
	private static void addSaveQuaternionData(Quaternion rotation, string idPrefix, int index, List<string> saveGameEntries)
	{
		saveGameEntries.Add(getSaveVectorEntry(idPrefix, "x", index, rotation.x));
		saveGameEntries.Add(getSaveVectorEntry(idPrefix, "y", index, rotation.y));
		saveGameEntries.Add(getSaveVectorEntry(idPrefix, "z", index, rotation.z));
		saveGameEntries.Add(getSaveVectorEntry(idPrefix, "w", index, rotation.w));
	}

	private static Quaternion getQuaternionData(string idPrefix, int index, Dictionary<string, string> fileData)
	{
		string xLoad = getDictionayEntry(getSaveVectorKey(idPrefix, "x", index), "0", fileData);
    	string yLoad = getDictionayEntry(getSaveVectorKey(idPrefix, "y", index), "0", fileData);
    	string zLoad = getDictionayEntry(getSaveVectorKey(idPrefix, "z", index), "0", fileData);
    	string wLoad = getDictionayEntry(getSaveVectorKey(idPrefix, "w", index), "0", fileData);
    	return new Quaternion(Utils.getFloatValue(xLoad), Utils.getFloatValue(yLoad), Utils.getFloatValue(zLoad), Utils.getFloatValue(wLoad));
	}

	
	private static string getSaveVectorEntry(string idPrefix, string xyz, int index, float value)
	{
		string key = getSaveVectorKey(idPrefix, xyz, index);
		return getSaveEntry(key, value.ToString());
	}
	
	private static string getSaveVectorKey(string idPrefix, string xyz, int index)
	{
		// Example: prefix CAMERA_LOCATION, part "x", index -1 gives CAMERA_LOCATION_X.
		return getSaveKey(idPrefix + "_" + xyz.ToUpper(), index);
	}
	
	private static string getSaveKey(string idPrefix, int index)
	{
		string key = idPrefix;
		// Negative indexes mark global entries and add no suffix.
		if(index >= 0)
		{
			key = key + "_" + index.ToString();
		}
		return key;
	}
	
	private static string getSaveEntry(string key, string value)
	{
		return key + "=" + value;
	}
	
	private static string getDictionayEntry(string key, string defaultValue, Dictionary<string, string> dict)
	{
		if(dict.ContainsKey(key))
		{
			return dict[key];
		}
	
		return defaultValue;
	}
	
	//save game data is not allowed to move planets away from the center of the scene, because they might have moved away since last save
	private static SaveGameData getNormalizedSaveGameData(SaveGameData data)
	{
		Vector3 centerOfMass = Vector3.zero;
		// Uses the plain average of positions, not mass-weighted. Example: planets at (0,0,0) and
		// (10,0,0) average (5,0,0) and become (-5,0,0) and (5,0,0).
		foreach(PlanetData pd in data.PlanetsData)
		{
			centerOfMass += pd.Location;
		}
		
		// An empty system keeps a zero offset, so nothing is shifted.
		if(data.PlanetsData.Count > 0)
		{
			centerOfMass /= data.PlanetsData.Count;
		}
		
		foreach(PlanetData pd in data.PlanetsData)
		{
			// The PlanetData objects are changed in place, and the same SaveGameData is returned.
			pd.Location -= centerOfMass;
		}
		
		// The camera and the touch pivot move by the same offset, so the view of the system does
		// not change.
		data.CameraLocation = data.CameraLocation - centerOfMass;
		CameraTouchManager.cameraPoint = CameraTouchManager.cameraPoint - centerOfMass;
		
		return data;
	}

	public static int getNumberOfUsedCustomPlanetsInSystem(SaveGameData data)
	{
		int result = 0;
		// A null save or planet list counts as 0.
		if(data != null && data.PlanetsData != null)
		{
			foreach(PlanetData planet in data.PlanetsData)
			{
				if(planet.IsManuallyAdded)
				{
					result = result + 1;
				}
			}
		}
		
		return result;
	}
	
	public static SaveGameData stripDownManualPlanetsToAvailable(SaveGameData saveGameData)
	{
		//max number of planets reached and not unlimited?
		if(!isUnlimitedPlanetsUnlocked())
		{
			int maxPlanetsForUser = ModuleGameDataManager.getPlayerStatisticIfAvailable(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS);
			int manualPlanets = 0;
			if(saveGameData != null && saveGameData.PlanetsData != null)
			{
				// Walking from the end keeps the last allowed number of manual planets and drops
				// earlier ones. Going backwards keeps the indexes still to be visited valid after
				// a removal. Example: allowance 2 and manual planets at 0, 2 and 4 removes the one
				// at 0.
				for(int i = (saveGameData.PlanetsData.Count - 1); i >= 0; i--)
				{
					PlanetData planet = saveGameData.PlanetsData[i];
					if(planet.IsManuallyAdded)
					{
						manualPlanets++;
						if(manualPlanets > maxPlanetsForUser)
						{
							saveGameData.PlanetsData.Remove(planet);
						}
					}
				}
			}
		}
		return saveGameData;
	}
}
