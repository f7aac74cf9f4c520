/*
 * Sets up the game's persistent app object. Awake applies frame-rate and input settings, creates
 * the player and initializes RalbeVex and the level manager. Start then initializes Facebook,
 * player data, the views and a global redeem listener. Redeem actions restore listed levels or
 * defer to the base handler, and two adapters turn callbacks plus arguments into a parameterless
 * Action.
 */
using UnityEngine;
using UnityEngine.UI; 
using System;
using System.Collections.Generic;
using RalbeVex.Public;
using SYVORIX.UIFrame;

/// <summary>
/// Stores the argument at construction, so Method always calls the wrapped callback with that
/// stored value.
/// </summary>
public class P_Aciton<T>
{
	public System.Action Method;
	private System.Action<T> OrgMethod;
	private T para;
	public P_Aciton(System.Action<T> method, T para) {
		OrgMethod = method;
		this.para = para;
		Method = new System.Action(Adapt);
	}

	public void Adapt() {
		OrgMethod(para);
	}
}

public class P_Aciton<T, V>
{
	public System.Action Method;
	private System.Action<T, V> OrgMethod;
	private T Tpara;
	private V Vpara;
	public P_Aciton(System.Action<T, V> method, T tpara, V vpara) {
		OrgMethod = method;
		Tpara = tpara;
		Vpara = vpara;
		Method = new System.Action(Adapt);
	}

	public void Adapt() {
		OrgMethod(Tpara, Vpara);
	}
}

public class GameApp : AY_BaseGameApp
{
	public AY_ViewManager ViewManager;
	public int TargetFPS = 60;
	public DateTime AppStartTime;
	public static bool NewVersionFirstRun {
		get {
			return AY_RalbeVex.IsJustUpdated();
		}
	}

	public static LevelMgr levelMgr = new LevelMgr();

	public static GameMode Mode;
	public static Player player;
	private static GameApp instance = null;
	private static AY_EventHandler ed;

	/// <summary>
	/// Uses the scene's GameApp if one exists; otherwise it creates a new one on a "_GameApp"
	/// object that survives scene loads.
	/// </summary>
	public static GameApp Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(GameApp)) as GameApp;
				if (instance == null)
				{
					instance = new GameObject("_"+typeof(GameApp).Name).AddComponent<GameApp>();
					DontDestroyOnLoad(instance);
				}
			}
			return instance;
		}
	}

	void Awake(){
		base.Awake();
		Input.multiTouchEnabled = false;
		Application.targetFrameRate = TargetFPS;
		AppStartTime = DateTime.Now;

		// Start later calls player.InitData, so the player must be created here.
		player = new Player();

		AY_RalbeVex.Init();

		levelMgr.Init();
	}

	void Start()
	{
		InitGameForMobile();
	}

	void InitGameForMobile(){
		AY_Facebook.Init(null);
		player.InitData(false, null);
		ViewManager.Init();

		AddGlobalListener();
	}

	void AddGlobalListener(){
		AY_EventDispatcher.Instance.AddListener("redeem_get_item", (evt)=>{
			Dictionary<string, int> itemDic = (Dictionary<string, int>) evt.data;
			if(itemDic.ContainsKey("hint")){
				// Adds the hint HUD on the next frame; a count of 3 gives the argument "3_0".
				GameMethod.IENextFrameMethod(()=> {
					AY_ViewManager.defaultInstance.AddHud("AddHintHud", AY_EffectType.None, itemDic["hint"].ToString()+"_0");
				});
			}
		});
	}

	protected override bool DealRedeemAction(SimpleJSON.JSONNode actionJson)
	{
		bool result = false;
		if(actionJson != null && actionJson["action"] != null){
			string action = actionJson["action"].Value;
			if(action == "restore_level" && actionJson["value"] != null){
				// A value of "5|7" becomes GotoLevel("gotolevel5", true), then
				// GotoLevel("gotolevel7", true).
				string[] levels = actionJson["value"].Value.Trim('"').Split('|');
				for(int i = 0; i < levels.Length; i++){
					GameCheat.GotoLevel("gotolevel"+levels[i], true);
				}
				result = true;
			}
		}
		// Null input and any action other than a valid restore_level go to the base handler.
		if(!result){
			return base.DealRedeemAction(actionJson);
		}
		return result;
	}

} 
