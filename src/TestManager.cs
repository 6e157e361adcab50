/*
 * Edits game tuning values through UI fields backed by a shared Values object, persists them as
 * JSON under the app's persistent data path, and starts scene 1. Start loads any saved file into
 * ValuesData, then Reset copies values into the fields. Save parses the fields back into
 * ValuesData and writes the file. SaveAndPlay checks a missile-count rule before saving and
 * loading the scene. Share sends the saved file's text through NativeShare.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SimpleJSON;
public class TestManager : MonoBehaviour {
	public Values ValuesData;

	[Header("Map Settings")]
	public InputField MapSize;

	[Header("Camera Settings")]
	public InputField CameraSize;
	public InputField MaxCameraSize;
	public InputField MissileFollowEdgeDistance;
	public InputField PlayerHitShake;
	public InputField PlayerDieShake;
	public InputField AIHitShake;
	public InputField AIDieShake;

	[Header("Missile Settings")]
	public InputField MissileCount;
	public InputField MissileLerpAmount;
	public InputField MissileLifeTime;
	public InputField MissileActivateTime;
	public InputField CollectibleMissileScale;
	public Toggle MissileCollision;

	[Header("Ship Settings")]
	public InputField ShipSpeed;
	public InputField ShipHealth;
	public InputField ShipMissileCount;
	public InputField ShipReloadCoolDown;
	public InputField ShipDamage;
	public InputField ShipRange;
	public InputField ShipCoolDown;
	public InputField ShipAttackSpeed;
	public InputField ShipLerpAmount;
	public Toggle ShipTailVisibility;
	public Toggle FriendlyFire;

	[Header("AI Settings")]
	public InputField AICount;
	public InputField MaxCollisionAvoidanceForce;
	public InputField MinCollisionAvoidanceForce;

	[Header("Power Field Settings")]
	public InputField PowerFieldCount;
	public InputField PowerFieldGrowTime;
	public InputField PowerFieldDuration;
	public InputField PowerFieldInitialScale;
	public InputField PowerFieldMaxScale;

	[Header("Buttons")]
	public Button ShareButton;
	public Button ResetButton;
	public Button SavePlayButton;
	public Button PlayButton;

	public Text WarningText;

	/// <summary>
	/// Set in Start, and both Save and Share depend on it.
	/// </summary>
	private string settingsPath;

	private void Start() {
		settingsPath = Application.persistentDataPath + "/settings.json";

		ShareButton.onClick.AddListener(Share);
		ResetButton.onClick.AddListener(Reset);
		PlayButton.onClick.AddListener(Play);
		SavePlayButton.onClick.AddListener(SaveAndPlay);

		// Overwrites only the fields present in the file and keeps ValuesData's other values.
		// Loading comes before Reset so the fields show the loaded data.
		if (File.Exists(settingsPath)) {
			var text = File.ReadAllText(settingsPath);
			JsonUtility.FromJsonOverwrite(text, ValuesData);
		}

		Reset();
		WarningText.text = string.Empty;
	}

	/// <summary>
	/// Any field whose text doesn't parse throws here, before the write. The fields assigned before
	/// it stay changed, and the file is left as it was.
	/// </summary>
	public void Save() {
		ValuesData.MapSize = float.Parse(MapSize.text);

		ValuesData.CameraSize = float.Parse(CameraSize.text);
		ValuesData.MaxCameraSize = float.Parse(MaxCameraSize.text);

		// The ship attack speed field goes into the speed of the first missile movement entry,
		// which is where Reset reads it back from.
		ValuesData.MissileMovementDatas[0] = new MissileMovementData(
			float.Parse(ShipAttackSpeed.text),
			float.Parse(MissileLerpAmount.text)
		);

		ValuesData.MissileLifeTime = float.Parse(MissileLifeTime.text);
		ValuesData.MissileActivateTime = float.Parse(MissileActivateTime.text);

		ValuesData.ShipSpeed = float.Parse(ShipSpeed.text);
		ValuesData.ShipHealth = float.Parse(ShipHealth.text);
		ValuesData.ShipInitialMissileCount = int.Parse(ShipMissileCount.text);
		ValuesData.ShipReloadCoolDown = float.Parse(ShipReloadCoolDown.text);
		ValuesData.ShipAttackDamage = float.Parse(ShipDamage.text);
		ValuesData.ShipAttackRange = float.Parse(ShipRange.text);
		ValuesData.ShipAttackCoolDown = float.Parse(ShipCoolDown.text);
		ValuesData.ShipTurnLerpAmount = float.Parse(ShipLerpAmount.text);

		ValuesData.AICount = int.Parse(AICount.text);
		ValuesData.MaxAIAvoidCollisionForce = float.Parse(MaxCollisionAvoidanceForce.text);
		ValuesData.MinAIAvoidCollisionForce = float.Parse(MinCollisionAvoidanceForce.text);

		ValuesData.PowerFieldCount = int.Parse(PowerFieldCount.text);
		ValuesData.PowerFieldGrowTime = float.Parse(PowerFieldGrowTime.text);
		ValuesData.PowerFieldDuration = float.Parse(PowerFieldDuration.text);
		ValuesData.PowerFieldInitialScale = float.Parse(PowerFieldInitialScale.text);
		ValuesData.PowerFieldMaxScale = float.Parse(PowerFieldMaxScale.text);

		try {
			// Pretty-printed JSON replaces the whole file. Write errors are only logged, so
			// ValuesData keeps the new values even if the file isn't written.
			var val = JsonUtility.ToJson(ValuesData, true);
			StreamWriter writer = new StreamWriter(settingsPath);
			Debug.LogFormat("path : {0}\nval : {1}", settingsPath, val);
			writer.Write(val);
			writer.Close();
		}
		catch (System.Exception e) {
			Debug.LogFormat("Error while saving : {0}", e.Message);
		}
	}

	public void Play() {
		// Loads by build index, so the game scene must stay at index 1 in the build settings.
		SceneManager.LoadScene(1);
	}

	public void SaveAndPlay() {
		// The minimum is (AICount + 1) times the per-ship missile count. For example, AICount 3
		// and ship missiles 5 give (3 + 1) * 5 = 20, so MissileCount 20 passes and 19 shows the
		// warning. Text that doesn't parse throws before either branch.
		var minMissileCount = (int.Parse(AICount.text) + 1) * int.Parse(ShipMissileCount.text);
		if (int.Parse(MissileCount.text) >= minMissileCount) {
			WarningText.text = string.Empty;
			Save();
			Play();
			return;
		}
		WarningText.text = string.Format("You must increase missile count to {0}", minMissileCount);
	}

	public void Share() {
		// Shares the last saved file, not the current unsaved field values. Without a file it only
		// logs.
		if (File.Exists(settingsPath)) {
			try {
				var str = File.ReadAllText(settingsPath);
				NativeShare.Share(
					str,
					null,
					null,
					string.Empty,
					"text/plain",
					false,
					"Select sharing app"
				);
			}
			catch (System.Exception e) {
				Debug.LogFormat("<color=cyan>Error while sharing : {0}</color>", e.Message);
			}
			return;
		}
		Debug.Log("<color=yellow>Settings file doesn't exist!</color>");
	}

	public void Reset() {
		// Pulls values from ValuesData into the fields. Start and the reset button both call it,
		// and it discards unsaved edits.
		MapSize.text = ValuesData.MapSize.ToString();

		CameraSize.text = ValuesData.CameraSize.ToString();
		MaxCameraSize.text = ValuesData.MaxCameraSize.ToString();

		MissileCount.text = ValuesData.MissileCount.ToString();
		// Missile lerp and ship attack speed both come from the first MissileMovementDatas entry,
		// so that array needs at least one element.
		MissileLerpAmount.text = ValuesData.MissileMovementDatas[0].lerp.ToString();
		MissileLifeTime.text = ValuesData.MissileLifeTime.ToString();
		MissileActivateTime.text = ValuesData.MissileActivateTime.ToString();

		ShipSpeed.text = ValuesData.ShipSpeed.ToString();
		ShipHealth.text = ValuesData.ShipHealth.ToString();
		ShipMissileCount.text = ValuesData.ShipInitialMissileCount.ToString();
		ShipReloadCoolDown.text = ValuesData.ShipReloadCoolDown.ToString();
		ShipDamage.text = ValuesData.ShipAttackDamage.ToString();
		ShipRange.text = ValuesData.ShipAttackRange.ToString();
		ShipCoolDown.text = ValuesData.ShipAttackCoolDown.ToString();
		ShipAttackSpeed.text = ValuesData.MissileMovementDatas[0].speed.ToString();
		ShipLerpAmount.text = ValuesData.ShipTurnLerpAmount.ToString();

		AICount.text = ValuesData.AICount.ToString();
		MaxCollisionAvoidanceForce.text = ValuesData.MaxAIAvoidCollisionForce.ToString();
		MinCollisionAvoidanceForce.text = ValuesData.MinAIAvoidCollisionForce.ToString();

		PowerFieldCount.text = ValuesData.PowerFieldCount.ToString();
		PowerFieldGrowTime.text = ValuesData.PowerFieldGrowTime.ToString();
		PowerFieldDuration.text = ValuesData.PowerFieldDuration.ToString();
		PowerFieldInitialScale.text = ValuesData.PowerFieldInitialScale.ToString();
		PowerFieldMaxScale.text = ValuesData.PowerFieldMaxScale.ToString();
	}
}
