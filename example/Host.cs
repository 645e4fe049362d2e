// The host's part of Unity: builds the scene and the prefabs from blank placeholders, runs frames
// at 60 a second, delivers typed input and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public const float Frame = 1f / 60;
    public const string Usage = "commands: play, tap, drag DX (start minus end, in pixels), wait S, shop, skin N, confirm, sound, back, resume, away, quit yes, quit no";
    public static GameController game;
    static Transform canvas;

    public static GameController Build()
    {
        // Ball and NextRing read these names through LayerToName; Ring puts traps on 8 and the
        // finish on 9.
        LayerMask.layerNames[0] = "Default";
        LayerMask.layerNames[8] = "trap";
        LayerMask.layerNames[9] = "win";
        // GameController's MAT_ constants index this array, so this order decides which material
        // each constant picks.
        var materials = new[] { "ball", "trap", "floor", "center", "win", "trail", "splash", "destroyed", "background" }
            .Select(n => new Material { name = n }).ToArray();

        // One ring prefab per string. Only the exact string "f...f..." gets a SegmentMove.
        foreach (string slots in new[] { "ff.fffff", "ff.fftff", "f.fff.tf", "fftf..ff", "ftff.fft", "f...f...", "wwwwwwww" })
            Resources.Add("Segments", Ring(slots, materials, slots == "f...f..."));

        // Built inactive so that no Awake runs before its fields are set; the activation below
        // wakes them in order.
        var common = Make("CommonScript", null, false);
        var commonScript = common.AddComponent<CommonScript>();
        commonScript.music = common.AddComponent<AudioSource>();
        commonScript.music.clip = new AudioClip { name = "music" };
        commonScript.effects = common.AddComponent<AudioSource>();
        commonScript.sndStagePassed = new AudioClip { name = "stage" };
        commonScript.sndStageSmashed = new AudioClip { name = "smash" };
        var ads = Make("CustomBrirevio", null, false);
        ads.AddComponent<CustomBrirevio>();

        var root = Make("Game", null, false);
        game = commonScript.gameController = root.AddComponent<GameController>();
        game.gameMaterial = materials;
        game.cameraPivot = Make("level", root.transform).transform;
        Make("segments", game.cameraPivot);
        Make("Cylinder", game.cameraPivot).AddComponent<MeshRenderer>().sharedMaterial = materials[GameController.MAT_CENTER];
        game.tCamera = Make("Camera", root.transform).transform;
        game.tCamera.position = new Vector3(0, 3, -9);
        var ball = Make("Ball", root.transform);
        // At x 0, z -1.5 the ball's yaw is 180, the angle of slot 4 (45 × 4).
        ball.transform.position = new Vector3(0, 1, -1.5f);
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<SphereCollider>().radius = 0.25f;
        ball.AddComponent<Ball>();
        game.tBall = ball.transform;
        game.playerMesh = Mesh("mesh", ball.transform, materials[GameController.MAT_BALL]);
        game.meshFilterBg = Mesh("Background", root.transform, materials[GameController.MAT_BG_PART]);
        game.bgParticles = Make("Particles", root.transform).AddComponent<ParticleSystemRenderer>();
        game.bgParticles.sharedMaterial = materials[GameController.MAT_BG_PART];
        game.textBgParticle = new[] { new Texture2D { name = "dots" }, new Texture2D { name = "stars" } };
        game.skinMesh = Enumerable.Range(0, 12).Select(i => new Mesh { name = "skin " + i }).ToArray();

        // A prefab is never active in the hierarchy, so its scripts run only in instantiated
        // copies.
        var splash = Make("Splash", null, true, true);
        var splashScript = splash.AddComponent<Splash>();
        splashScript.rend = splash.AddComponent<MeshRenderer>();
        game.objSplash = splash;
        game.boosterPrefab = Make("Booster", null, true, true);
        var booster = Make("booster", game.boosterPrefab.transform);
        // Ball.OnTriggerEnter boosts on any trigger and switches its object off.
        booster.transform.localPosition = new Vector3(0, 0.6f, 1.5f);
        var trigger = booster.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = Vector3.one * 0.5f;
        booster.AddComponent<Rotate>().rotation = new Vector3(0, 180, 0);
        var item = Make("ShopItem", null, true, true);
        var shopBtn = item.AddComponent<ShopBtn>();
        shopBtn.img = new[] { Sprite("for sale"), Sprite("owned"), Sprite("selected") };
        shopBtn.btnImage = Make("image", item.transform).AddComponent<Image>();
        shopBtn.price = Make("price", item.transform).AddComponent<Text>();
        shopBtn.mesh = Mesh("model", item.transform, materials[GameController.MAT_BALL]);
        shopBtn.model = shopBtn.mesh.gameObject;
        game.prefabShopBtnItem = item;

        canvas = Make("Canvas", null, false).transform;
        game.buttonsGroup = canvas.gameObject.AddComponent<CanvasGroup>();
        game.sndOn = Sprite("sound on");
        game.sndOff = Sprite("sound off");
        game.btnPlayImg = new[] { Sprite("play"), Sprite("buy") };
        game.menuGradient = Picture("menu", canvas, Sprite("gradient"));
        game.BtnPlay = Picture("play", canvas, game.btnPlayImg[0]);
        game.BtnShop = Picture("shop", canvas, Sprite("shop"));
        game.BtnSounds = Picture("sound", canvas, game.sndOff);
        game.objVisitShop = Picture("visit shop", canvas, Sprite("badge"));
        game.txtLvl1 = new[] { Label("level", canvas), Label("menu level", game.menuGradient.transform) };
        game.txtLvl2 = new[] { Label("next level", canvas), Label("menu next level", game.menuGradient.transform) };
        // Screen prints sizeDelta.x as the bar width; it starts at 0.
        game.progressMask = Picture("progress", canvas, Sprite("bar")).AddComponent<RectTransform>();
        game.progressMask.sizeDelta = new Vector2(0, 20);
        game.txtScore = Label("score", canvas);
        game.txtPlayerMoney = Label("money", canvas);
        game.objResult = Make("result", canvas, false);
        var result = game.objResult.transform;
        game.resultText = new[] { Label("level", result), Label("completed", result), Localized("coins label", result, "COINS", CASE_TYPE.UPPER),
            Label("coins", result), Localized("record label", result, "RECORD", CASE_TYPE.UPPER), Label("record", result) };
        game.objShop = Make("shop panel", canvas, false);
        game.objShop.AddComponent<Shop>();
        game.shopConfirmBtn = Picture("confirm", game.objShop.transform, game.btnPlayImg[0]).GetComponent<Image>();
        game.txtShopPrice = Label("price", game.shopConfirmBtn.transform);
        game.txtShopPrice.gameObject.SetActive(false);
        game.objNoMoney = Make("no money", canvas, false);
        var noMoney = game.objNoMoney.AddComponent<NoMoney>();
        noMoney.canvasGroup = game.objNoMoney.AddComponent<CanvasGroup>();
        Localized("note", game.objNoMoney.transform, "NO_MONEY", CASE_TYPE.UPPER_FIRST);
        game.objQuit = Make("quit", canvas, false);
        Localized("question", game.objQuit.transform, "QUIT", CASE_TYPE.UPPER_FIRST);
        Localized("yes", game.objQuit.transform, "YES", CASE_TYPE.UPPER);
        Localized("no", game.objQuit.transform, "NO", CASE_TYPE.UPPER);
        game.objTutorial = Make("tutorial", canvas, false);
        Localized("hint", game.objTutorial.transform, "TUTORIAL", CASE_TYPE.UPPER_FIRST);
        game.objPause = Make("pause", canvas, false);
        Localized("paused", game.objPause.transform, "PAUSED", CASE_TYPE.UPPER);

        // Unity's order: CommonScript awakes first.
        foreach (var obj in new[] { common, ads, root, canvas.gameObject }) obj.SetActive(true);
        // One frame runs every pending Start and a first Update before the first command.
        Frames(1);
        return game;
    }

    // Eight slots of 45 degrees: f a floor part, t a trap, w the finish, '.' a gap. Slot 4 lies under the ball.
    // A swinging ring keeps its own world angle as SegmentMove sets it: its gaps sweep every angle.
    static GameObject Ring(string slots, Material[] materials, bool swinging)
    {
        var ring = Make("ring " + slots, null, true, true);
        ring.AddComponent<Stage>();
        var solid = Make("solid", ring.transform);
        if (swinging)
        {
            var move = solid.AddComponent<SegmentMove>();
            move.moveDistance = 2;
            move.speed = 1.5f;
        }
        for (int k = 0; k < slots.Length; k++)
        {
            if (slots[k] == '.') continue;
            // f, t and w map to layers 0, 8 and 9; any other character but '.' gives index -1 and
            // throws.
            int layer = new[] { 0, 8, 9 }["ftw".IndexOf(slots[k])];
            var part = Make(k.ToString(), solid.transform);
            part.transform.localEulerAngles = new Vector3(0, 45 * k, 0);
            // Layer 0 takes floor, 8 takes trap (8 - 7 = 1), 9 takes win (9 - 7 = 2).
            var mesh = Mesh("mesh", part.transform, materials[new[] { GameController.MAT_FLOOR, GameController.MAT_TRAP, GameController.MAT_WIN }[layer == 0 ? 0 : layer - 7]]);
            var collider = Make("collider", part.transform).AddComponent<BoxCollider>();
            collider.size = new Vector3(1.25f, 0.2f, 1f);
            foreach (var piece in new Component[] { part.transform, mesh, collider })
            {
                // Ball reads the layer of the collider's object and NextRing reads the part's, so
                // both get it.
                piece.gameObject.layer = layer;
                // The part stays at the ring centre, only turned. Mesh and collider sit 1.5 out
                // along its z and 0.1 down, so the 0.2-thick tile tops out at ring height.
                if (piece != part.transform) piece.transform.localPosition = new Vector3(0, -0.1f, 1.5f);
            }
        }
        return ring;
    }

    static GameObject Make(string name, Transform parent, bool active = true, bool prefab = false)
    {
        var obj = new GameObject(name) { isPrefab = prefab };
        obj.transform.SetParent(parent, false);
        obj.SetActive(active);
        return obj;
    }

    static MeshFilter Mesh(string name, Transform parent, Material material)
    {
        var obj = Make(name, parent);
        obj.AddComponent<MeshRenderer>().sharedMaterial = material;
        var filter = obj.AddComponent<MeshFilter>();
        filter.mesh = new Mesh { name = name };
        return filter;
    }

    static Sprite Sprite(string name) => new Sprite { name = name };

    static GameObject Picture(string name, Transform parent, Sprite sprite)
    {
        var obj = Make(name, parent);
        obj.AddComponent<Image>().sprite = sprite;
        return obj;
    }

    static Text Label(string name, Transform parent) => Make(name, parent).AddComponent<Text>();

    static Text Localized(string name, Transform parent, string id, CASE_TYPE caseType)
    {
        var text = Label(name, parent);
        var localized = text.gameObject.AddComponent<SetLocalizedText>();
        localized.StringID = id;
        localized.caseType = caseType;
        return text;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step(Frame);
    }

    public static void Command(string line)
    {
        // A blank line gives no words and does nothing, not even a frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null: return;
            case "play": Click(game.BtnPlay, game.PlayClicked); break;
            case "tap": Click(game.objTutorial, game.TutorialClicked); break;
            case "shop": Click(game.BtnShop, game.ShopClicked); break;
            // A missing or non-numeric N throws.
            case "skin": ShopBtn skin = game.btnScript[int.Parse(words[1])]; Click(skin.gameObject, skin.Click); break;
            case "confirm": Click(game.shopConfirmBtn.gameObject, game.ShopConfirm); break;
            case "sound": Click(game.BtnSounds, game.SoundsClicked); break;
            case "resume": Click(game.objPause, game.Unpause); break;
            // Any word but "yes" cancels.
            case "quit": Click(game.objQuit, words[1] == "yes" ? game.ConfirmQuit : game.CancelQuit); break;
            // The key counts for the frame run below; Engine.Step clears keysDown after each
            // frame.
            case "back": Input.keysDown.Add(KeyCode.Escape); break;
            case "away":
                Engine.Send("OnApplicationPause", true);
                Engine.Send("OnApplicationFocus", false);
                break;
            case "drag":
                // Press at the centre for one frame, move left by DX for the next, then release;
                // the closing frame sees the release.
                Input.mousePosition = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
                Input.mouseButtons[0] = true;
                Frames(1);
                Input.mousePosition.x -= float.Parse(words[1], CultureInfo.InvariantCulture);
                Frames(1);
                Input.mouseButtons[0] = false;
                break;
            // Runs round(S × 60) frames: wait 2 runs 120, wait 0.01 runs 1. No closing frame
            // follows.
            case "wait": Frames((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Frame)); return;
            default: Console.WriteLine(Usage); return;
        }
        // Any other command, a refused click included, ends with one frame.
        Frames(1);
    }

    // A button acts only while it is on the screen.
    static void Click(GameObject button, Action onClick)
    {
        if (button.activeInHierarchy) onClick();
        else Console.WriteLine("(" + button.name + " is not on the screen)");
    }

    /// <summary>The slots of the next ring below the ball: degrees from the ball, and floor, trap, win or gap.</summary>
    public static List<(float angle, string kind)> NextRing()
    {
        Vector3 ball = game.tBall.position;
        float ballAngle = Yaw(ball);
        // The highest active ring below the ball; with none, the list comes back empty.
        Transform ring = game.cameraPivot.Find("segments").Cast<Transform>()
            .Where(r => r.GetComponent<Stage>() != null && r.gameObject.activeInHierarchy && r.position.y < ball.y)
            .OrderByDescending(r => r.position.y).FirstOrDefault();
        var slots = new List<(float, string)>();
        for (int k = 0; ring != null && k < 8; k++)
        {
            // Gaps get no child, so a missing part reads as gap.
            Transform part = ring.Find("solid/" + k);
            // The solid's world yaw, so a swinging ring is read where it stands now.
            float yaw = ring.Find("solid").eulerAngles.y + 45 * k;
            // Layer 0 would name "Default".
            string kind = part == null ? "gap" : part.gameObject.layer == 0 ? "floor" : LayerMask.LayerToName(part.gameObject.layer);
            // Brought into -180..180, 0 being under the ball: slot yaw 90 with the ball at 180
            // gives (90 - 180 + 540) % 360 - 180 = -90. The 540 keeps the % operand positive.
            slots.Add(((yaw - ballAngle + 540) % 360 - 180, kind));
        }
        return slots.OrderBy(s => s.Item1).ToList();
    }

    /// <summary>
    /// Degrees from +z toward +x: (0, y, -1.5) gives 180, (1, y, 0) gives 90.
    /// </summary>
    public static float Yaw(Vector3 v) => (float)(Math.Atan2(v.x, v.z) * 180 / Math.PI);

    public static string Screen()
    {
        var screen = new StringBuilder();
        Print(canvas, screen);
        screen.AppendLine($"world: ball y {game.tBall.position.y:F2}, camera y {game.tCamera.position.y:F2}, tower {game.cameraPivot.localEulerAngles.y:F0} deg, music {(CommonScript.i.music.isPlaying ? "on" : "off")}");
        screen.AppendLine("ring below: " + string.Join(", ", NextRing().Select(s => $"{s.angle:F0} {s.kind}")));
        return screen.ToString();
    }

    static void Print(Transform parent, StringBuilder screen)
    {
        foreach (Transform child in parent)
        {
            GameObject obj = child.gameObject;
            if (!obj.activeInHierarchy) continue;
            var shopBtn = obj.GetComponent<ShopBtn>();
            if (shopBtn != null)
            {
                // One line per shop item: its index in btnScript (-1 if absent), its sprite state
                // and its price when shown. Its children are skipped.
                screen.AppendLine($"skin {Array.IndexOf(game.btnScript, shopBtn)} [{shopBtn.btnImage.sprite.name}]" + (shopBtn.price.gameObject.activeSelf ? " " + shopBtn.price.text : ""));
                continue;
            }
            var text = obj.GetComponent<Text>();
            var image = obj.GetComponent<Image>();
            var bar = obj.GetComponent<RectTransform>();
            if (text != null) screen.AppendLine(obj.name + ": " + text.text.Replace("\n", " / "));
            if (image != null) screen.AppendLine($"{obj.name} [{image.sprite?.name}]" + (bar != null ? $" width {bar.sizeDelta.x:F1}" : ""));
            Print(child, screen);
        }
    }
}
