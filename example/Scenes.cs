// The scenes of the game, built as the Unity player reads its scene files: only the objects and
// field values that the scripts use, with blank textures, silent sounds and rectangle tracks.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Material names for game_manager_script.matList, one per index, so the player's colour index
    /// 1 picks red.
    /// </summary>
    static readonly string[] colours = { "grey", "red", "blue", "green", "yellow", "orange", "black" };

    public static void Register()
    {
        EngineHost.Register("logo", Logo);
        EngineHost.Register("scene_manager", SceneManagerScene);
        EngineHost.Register("SN_GUI_mainMenu", MainMenu);
        EngineHost.Register("race", Race);
        // The three HUD scene names share one builder, as do the three result scene names, so each
        // of them builds the same objects.
        foreach (string name in new[] { "gui_ingame 1", "gui_ingame Ipad", "gui_ingame Ipad 2" }) EngineHost.Register(name, Hud);
        for (int i = 1; i <= 3; i++)
        {
            // A copy per pass: a lambda capturing i itself would see its final value, 4, whenever
            // a scene loads; scene_1 is 200 by 100, scene_2 240 by 120 and scene_3 280 by 140.
            int size = i;
            EngineHost.Register("scene_" + i, () => Track(160 + 40 * size, 80 + 20 * size));
        }
        foreach (string name in new[] { "GUI_fin 1", "GUI_fin 2", "GUI_fin Ipad" }) EngineHost.Register(name, Results);
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        // The tag defaults to Untagged; an inactive object is still listed by EngineHost, so
        // Commands can still find it.
        GameObject g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.parent = parent.transform;
        g.SetActive(active);
        return g;
    }

    static GameObject At(string name, GameObject parent, float x, float z)
    {
        GameObject g = Obj(name, parent);
        // Every marker stands at height 0 on the flat x, z plane.
        g.transform.position = new Vector3(x, 0, z);
        return g;
    }

    static UILabel Label(string name, GameObject parent, string text = "")
    {
        UILabel label = Obj(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static AudioSource Sound(string name, GameObject parent)
    {
        return Obj(name, parent).AddComponent<AudioSource>();
    }

    static Texture2D Blank(string name, int width, int height)
    {
        // A blank texture has only a size and a name, and the name is what Commands.Show prints
        // for drawn textures.
        return new Texture2D(width, height) { name = name };
    }

    static void Logo()
    {
        Obj("logo").AddComponent<LogoSerious>().logoTexture = Blank("logo", 512, 256);
        Obj("cursor").AddComponent<CustomCursor>().myCursor = Blank("cursor", 24, 24);
    }

    static void SceneManagerScene()
    {
        scene_manager_script sm = Obj("scene_manager").AddComponent<scene_manager_script>();
        sm.zik1 = Sound("menu_music", sm.gameObject);
        sm.zik2 = Sound("race_music", sm.gameObject);
        // The loading screen starts hidden; it and both music sources are children of the manager
        // object.
        sm.loadingScreen = Obj("loading_screen", sm.gameObject, false);
        sm.loadingScreen.AddComponent<GUITexture>();
    }

    static void MainMenu()
    {
        GameObject menu = Obj("mainMenu");
        menu.AddComponent<MeshRenderer>();
        foreach (string name in new[] { "PlayButton", "ChampionshipButton", "RankingButton", "OptionsButton" })
            Obj(name, menu).AddComponent<UIButtonColor>();
        // The ranking panel and its scroll list start inactive, so their labels and rows are
        // hidden from the start.
        GameObject panel = Obj("RankingPanel", null, false);
        SN_UI_RankingListCreator list = panel.AddComponent<SN_UI_RankingListCreator>();
        list.labelMenuHeader = Label("ranking_header", panel);
        list.labelLoading = Label("ranking_loading", panel);
        list.scrollListGO = Obj("ranking_scroll", panel, false);
        list.uiGrid = Obj("ranking_grid", list.scrollListGO).AddComponent<UIGrid>();
        // Ten rows, each with rank, name and score labels named row1_rank to row10_score.
        for (int i = 1; i <= 10; i++)
        {
            GameObject row = Obj("row" + i, list.uiGrid.gameObject);
            SN_RankingListItem item = row.AddComponent<SN_RankingListItem>();
            item.rankNumLabel = Label("row" + i + "_rank", row);
            item.playerNameLabel = Label("row" + i + "_name", row);
            item.playerScoreLabel = Label("row" + i + "_score", row);
        }
        Obj("left_button", panel).AddComponent<UIButtonColor>();
        Obj("right_button", panel).AddComponent<UIButtonColor>();
    }

    static void Race()
    {
        GameObject camera = Obj("Main Camera", null, true, "MainCamera");
        camera.AddComponent<Camera>();
        // cameraManager and internalCam both start disabled, while SmoothFollow stays enabled.
        camera.AddComponent<cameraManager>().enabled = false;
        internalCam cockpit = camera.AddComponent<internalCam>();
        cockpit.relativePosition = new Vector3(0, 2, 0.5f);
        cockpit.enabled = false;
        camera.AddComponent<SmoothFollow>();
        Obj("input_manager").AddComponent<InputManagerIphone>();

        GameObject go = Obj("game_manager");
        game_manager_script gm = go.AddComponent<game_manager_script>();
        gm.mainCamera = camera.GetComponent<Camera>();
        gm.fadePannel_S = Obj("fade_panel", go).AddComponent<GUITexture>();
        gm.soundStart1 = Sound("start_beep", go);
        gm.soundStart2 = Sound("start_go", go);
        gm.panelM = Obj("countdown", go).AddComponent<SN_StartCountdown>();
        // SN_StartCountdown writes into a UILabel on its own object, so the label has to sit
        // beside it.
        gm.panelM.gameObject.AddComponent<UILabel>();
        gm.matList = new Material[colours.Length];
        for (int i = 0; i < colours.Length; i++)
            gm.matList[i] = new Material { name = colours[i], mainTexture = Blank(colours[i], 256, 256) };
        // Five opponents; with the player that makes six trucks, matching the six start slots of
        // Track and the six entries of scene_manager_script.playersPts.
        string[] names = { "Jack", "Lola", "Mike", "Nina", "Otto" };
        gm.opposants = new opposant[names.Length];
        for (int i = 0; i < names.Length; i++) gm.opposants[i] = new opposant { Name = names[i] };

        // Tagged Player, which Commands.Drive looks up with FindWithTag.
        GameObject player = Obj("player_truck", null, true, "Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<Vehicle>();
        Obj("truck_body", player).AddComponent<MeshRenderer>();
        GameObject wheel = Obj("steering_wheel", player);
        wheel.AddComponent<Animation>();
        wheel.AddComponent<Anim>();
        gm.playerTruck = EngineHost.Prefab(player);

        GameObject ai = Obj("ia_truck");
        ai.AddComponent<Rigidbody>();
        ai.AddComponent<Vehicleia>();
        // The opponent's renderers sit one level deeper than the player's, under body.
        GameObject body = Obj("body", ai);
        Obj("truck_body", body).AddComponent<MeshRenderer>();
        Obj("truck_lp", body).AddComponent<MeshRenderer>();
        gm.iaTruck = EngineHost.Prefab(ai);
    }

    static void Hud()
    {
        GameObject hud = Obj("SN_ingame_gui");
        GameObject go = Obj("GUI_inputs");
        gui_script gui = go.AddComponent<gui_script>();
        gui.SN_ingame_gui = hud;
        gui.pack = Obj("speed_gauge", hud);
        gui.pack.AddComponent<PackedSprite>();
        gui.SN_textfield = Label("speed", hud);
        gui.SN_textfieldTotalT = Label("total_time", hud);
        gui.SN_textfieldLapT = Label("lap_time", hud);
        gui.SN_LapNum = Label("lap", hud);
        gui.SN_lapMax = Label("lap_max", hud);
        gui.SN_posText = Label("place", hud);
        gui.SN_posMax = Label("place_max", hud);
        gui.menu = Obj("menu", hud);
        foreach (string name in new[] { "pause_button", "view_button", "accelerate_button", "brake_button" })
            Obj(name, gui.menu).AddComponent<UIButtonColor>();
        gui.pauseMenu = Obj("pause_menu");
        Label("pause_title", gui.pauseMenu, "Pause");
        gui.panMan = go.AddComponent<UIPanelManager>();
        gui.LBL = Obj("LBL");
        Label("LBL_text", gui.LBL, "Race over");
        gui.SN_RatingListBg = Obj("rating_list_bg");
        gui.Name = Label("rank_name", gui.SN_RatingListBg);
        gui.rank = Label("rank_place", gui.SN_RatingListBg);
        gui.med1 = Label("medal_gold", gui.SN_RatingListBg, "gold medal").gameObject;
        gui.med2 = Label("medal_silver", gui.SN_RatingListBg, "silver medal").gameObject;
        gui.med3 = Label("medal_bronze", gui.SN_RatingListBg, "bronze medal").gameObject;
        // Only this loading screen starts inactive; the pause menu, race-over text and rating list
        // are built active.
        gui.loadingScreen = Obj("gui_loading_screen", null, false);
        gui.loadingScreen.AddComponent<GUITexture>();
        // Two disabled cameras tagged guiCam and guiCamSN, so a lookup by either tag finds one.
        Obj("gui_camera", null, true, "guiCam").AddComponent<Camera>().enabled = false;
        Obj("gui_camera_SN", null, true, "guiCamSN").AddComponent<Camera>().enabled = false;
    }

    // A rectangle track from (0, 0) to (width, depth), driven along +x from the finish line at
    // (width / 2, 0); the last waypoint and checkpoint 0 stand on the finish line.
    static void Track(float width, float depth)
    {
        float w = width, d = depth;
        GameObject root = Obj("trackParent", null, true, "trackParent");
        trackPreview preview = root.AddComponent<trackPreview>();
        // Two flyovers of three seconds each, one along the near side at z = -30 and one back
        // along the far side at z = d + 30, both looking at the centre (w / 2, d / 2).
        preview.previewPointsArray = new[]
        {
            new previewPoint { startPos = At("preview1_start", root, 0, -30), endPos = At("preview1_end", root, w, -30), targetPoint = At("preview1_target", root, w / 2, d / 2), processTime = 3 },
            new previewPoint { startPos = At("preview2_start", root, w, d + 30), endPos = At("preview2_end", root, 0, d + 30), targetPoint = At("preview2_target", root, w / 2, d / 2), processTime = 3 },
        };
        GameObject start = Obj("startPosition", null, true, "startPosition");
        // Six slots, 5 apart along x and alternately 3 either side of z = 0, all facing +x (yaw
        // 90): for w = 200 they stand at x = 130, 125, down to 105, just past the finish line.
        for (int i = 0; i < 6; i++)
            At("start" + (i + 1), start, w / 2 + 30 - 5 * i, i % 2 == 0 ? 3 : -3).transform.eulerAngles = new Vector3(0, 90, 0);
        GameObject waypoints = Obj("waypoints");
        // Ten waypoints round the rectangle starting at (3w / 4, 0): along +x to the corner, up
        // the x = w side, back along z = d, down x = 0 and along z = 0 to waypoint9 on the finish
        // line; for 200 by 100 that runs from (150, 0) to (100, 0).
        float[,] path = { { w * 3 / 4, 0 }, { w, 0 }, { w, d / 2 }, { w, d }, { w / 2, d }, { 0, d }, { 0, d / 2 }, { 0, 0 }, { w / 4, 0 }, { w / 2, 0 } };
        for (int i = 0; i < path.GetLength(0); i++) At("waypoint" + i, waypoints, path[i, 0], path[i, 1]);
        waypoints.AddComponent<feeder_waypoint_script>();
        GameObject checkpoints = Obj("checkpoints");
        // Four gates in driving order, checkpoint0 on the finish line and 1 to 3 at the middles of
        // the other sides; each box is 30 by 20 by 30, so a truck counts within 15 of a gate's
        // centre in x and z.
        float[,] gates = { { w / 2, 0 }, { w, d / 2 }, { w / 2, d }, { 0, d / 2 } };
        for (int i = 0; i < 4; i++)
            At("checkpoint" + i, checkpoints, gates[i, 0], gates[i, 1]).AddComponent<BoxCollider>().size = new Vector3(30, 20, 30);
        checkpoints.AddComponent<feeder_checkpoint_script>();
    }

    static void Results()
    {
        GameObject go = Obj("GUI_fin");
        GUI_fin_functions_script fin = go.AddComponent<GUI_fin_functions_script>();
        fin.msg = Obj("welcome").AddComponent<SpriteText>();
        fin.trackNum = Label("track_number", go);
        fin.menuClassement = Obj("classement");
        Label("classement_title", fin.menuClassement, "Results");
        fin.menuChampionnat = Obj("championnat");
        Label("championnat_title", fin.menuChampionnat, "Championship standings");
        fin.menuMail = Obj("mail");
        fin.txtFld = Obj("email_field", fin.menuMail).AddComponent<UIInput>();
        fin.log = Label("log", go);
        GameObject table = Obj("table");
        // Eighteen labels, three per row for six rows, named by row i / 3 + 1 and column i % 3: i
        // = 4 gives row2_best.
        fin.msgTab = new UILabel[18];
        string[] columns = { "name", "best", "total" };
        for (int i = 0; i < 18; i++) fin.msgTab[i] = Label("row" + (i / 3 + 1) + "_" + columns[i % 3], table);
        fin.tabSel = new List<GameObject>();
        // Six markers, one per row, whose text names the row they stand for.
        for (int i = 1; i <= 6; i++) fin.tabSel.Add(Label("selected" + i, table, "> row" + i).gameObject);
        // Six reward values in falling order, as many as the table has rows.
        fin.rewardTab = new[] { 10, 8, 6, 4, 2, 1 };
        fin.musiqueSource = Sound("results_music", go);
        foreach (string name in new[] { "home_button", "restart_button", "next_button", "submit_button" })
            Obj(name, go).AddComponent<UIButtonColor>();
    }
}
