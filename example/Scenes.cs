// The host example's scenes: the objects the engine would load for each scene the game names.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("MainUI", BuildUIScene);
        EngineHost.RegisterScene("Login", BuildUIScene);
        EngineHost.RegisterScene("LoadingSence", delegate() { new GameObject("LoadingSence").AddComponent<LoadingSence>(); });
        EngineHost.RegisterScene("PVPScene", BuildCourt);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    // _SceneManager with the scene's managers, and the UI root with the main menu.
    static void BuildUIScene()
    {
        GameObject root = new GameObject("UI Root");
        GameObject manager = new GameObject("_SceneManager");
        manager.AddComponent<DataManager>().uiRoot = root.transform;
        manager.AddComponent<TalkingDataPlug>();
        manager.AddComponent<ReConnectServerUI>();

        GameObject menu = Child(root, "Menu");
        menu.SetActive(false);
        GameObject open = Child(root, "Btn_Menu");
        open.AddComponent<BoxCollider>();
        open.AddComponent<ClickMenuButton>().MenuButton = menu;
        GameObject close = Child(menu, "Btn_CloseMenu");
        close.AddComponent<BoxCollider>();
        close.AddComponent<CloseMenu>().MenuButton = menu;
    }

    // The court: the ball the players hold, two players, the backboard and rim, the ball-animation
    // rig with the ball it moves, the shot arrow and the player ring.
    static void BuildCourt()
    {
        GameObject ball = new GameObject("Basketball(Clone)");
        ball.AddComponent<Ball>();
        ball.AddComponent<Rigidbody>();
        foreach (string name in new string[] { "Player1", "Player2" })
        {
            GameObject player = new GameObject(name);
            player.AddComponent<Animator>();
            player.AddComponent<PlayerBase>();
            player.AddComponent<AnimExent>();
            Child(player, "Bone01");
        }
        new GameObject("Backboard").AddComponent<BackBoardAnim>();
        new GameObject("Rim");
        GameObject rig = new GameObject("BallAnim");
        rig.AddComponent<BasketBallAnim>();
        Child(rig, "Bone10");
        new GameObject("Basketball").AddComponent<Ball>();
        new GameObject("Arrow").AddComponent<CArrow>();
        new GameObject("PlayerRing").AddComponent<CPlayerRing>();
    }
}
