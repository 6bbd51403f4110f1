// The game's scenes, built by code (Unity loaded them from .unity files): "Init" (GameInitializer, the first
// scene of the build), "pre_start" (the loading scene) and "MainScene".
using UnityEngine;
using WELRIRIO;
using static SceneKit;

public static class Scenes
{
	// Registers every scene with the engine; the player then loads "Init".
	public static void RegisterAll()
	{
		EnginePlayer.RegisterScene("Init", BuildInit);
		EnginePlayer.RegisterScene("pre_start", BuildPreStart);
		EnginePlayer.RegisterScene("MainScene", MainScene.Build);
	}

	static void BuildInit()
	{
		Make<GameInitializer>("GameInitializer", null);
	}

	// The NGUI root of a scene: scUIRoot on an object scaled so that 1280 local units are the screen's height.
	public static Transform UIRoot()
	{
		var root = Make<scUIRoot>("UI Root", null);
		root.ManualHeight = 1280;
		root.transform.localScale = new Vector3(UIScale, UIScale, UIScale);
		return root.transform;
	}

	// The loading scene: the logo animation and scConnect_main (tables, save, sign-in, then MainScene; its loading
	// overlay, scNetworkLoading, builds itself). A dialog or a message may show while it signs in.
	static void BuildPreStart()
	{
		Transform ui = UIRoot();
		Prefabs.Fill(Make<scPrefabs>("Prefabs", ui));
		Make<scBackButtonStack>("BackButtonStack", ui);
		Make<scMessageNoty>("MessageNoty", ui);

		var ci = Make<scConnect_CIAnimation>("CIAnimation", ui);
		Set(ci, "spr_white", Sprite("White", ci, "white", 720, 1280));
		Set(ci, "txt_honeydew", Texture("Honeydew", ci, 400, 200));
		Set(ci, "txt_inferno", Texture("Inferno", ci, 400, 200));
		Set(ci, "txt_splash", Texture("Splash", ci, 720, 1280));

		Make<scConnect_main>("Connect", ui);
	}
}
