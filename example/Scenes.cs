/*
 * Builds each scene's object tree in code, with one builder per scene, registered in index order.
 * Small helpers create named objects with a RectTransform, parent them, and set them active or
 * inactive. Typed variants add one component and return it, so a builder can wire its fields on
 * the same line. Objects made without a parent and passed to Engine.Asset serve as prefabs, and
 * the rest become the scene. Child order matters wherever the comments say the scripts index
 * children, so new nodes have to go after the existing ones there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraNor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the four scenes in code, as the engine would load them from the build: objects,
    /// children in the order the scripts index them, components and their field links. Art, sound
    /// and animator controllers are blank placeholders that carry only a name.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The list position is the scene index, so LoadingScene is 0, where Program.Start begins,
        /// and the play scene is 3, which Commands.Show checks for. Clearing first keeps the four
        /// entries at those indices when Register is called again.
        /// </summary>
        public static void Register()
        {
            Engine.Scenes.Clear();
            Engine.Scenes.Add(new KeyValuePair<string, Action>("LoadingScene", BuildLoading));
            Engine.Scenes.Add(new KeyValuePair<string, Action>("HomeScene", BuildHome));
            Engine.Scenes.Add(new KeyValuePair<string, Action>(Valuables.SCENE_SELECTMAP, BuildSelectMap));
            Engine.Scenes.Add(new KeyValuePair<string, Action>(Valuables.SCENE_PLAY, BuildPlay));
        }

        static GameObject Node(string name, Transform parent, bool active = true)
        {
            // Every object gets a RectTransform, so UI code and anchoredPosition work on any node.
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
                go.transform.SetParent(parent, false);
            // The active state is set after parenting, so an inactive node under an active parent
            // stays inactive.
            go.SetActive(active);
            return go;
        }

        static T Node<T>(string name, Transform parent, bool active = true) where T : Component
        {
            return Node(name, parent, active).AddComponent<T>();
        }

        static Text Label(string name, Transform parent, string text = "")
        {
            Text label = Node<Text>(name, parent);
            label.text = text;
            return label;
        }

        static Sprite[] Art(params string[] names)
        {
            return names.Select(n => new Sprite { name = n }).ToArray();
        }

        static Sprite[] Art(string prefix, int count)
        {
            // Art("boom", 6) gives sprites named boom0 to boom5.
            return Art(Enumerable.Range(0, count).Select(i => prefix + i).ToArray());
        }

        static T[] Assets<T>(string prefix, int count) where T : UnityEngine.Object, new()
        {
            // Same numbering as Art, for any engine object type with a parameterless constructor,
            // such as Material.
            return Enumerable.Range(0, count).Select(i => new T { name = prefix + i }).ToArray();
        }

        static void BuildLoading()
        {
            Node<LoadingController>("LoadingController", null);
            Image bar = Node<Image>("LoadBar", null);
            // The bar starts empty and is handed to LoadWaiting, which holds the only link to it.
            bar.fillAmount = 0;
            Node<LoadWaiting>("LoadWaiting", null).loadbar = bar;
        }

        static void Audio()
        {
            MusicController music = Node<MusicController>("Music", null);
            music.audiosource = music.gameObject.AddComponent<AudioSource>();
            music.MenuClip = new AudioClip { name = "menu-music" };
            SoundController sound = Node<SoundController>("Sound", null);
            sound.audiosource = sound.gameObject.AddComponent<AudioSource>();
            // One clip for each ClipName name, named after it, in the order Enum.GetNames returns
            // them.
            sound.Clips = Enum.GetNames(typeof(ClipName)).Select(n => new AudioClip { name = n }).ToArray();
        }

        static GameObject FullScreenPanel(Transform parent)
        {
            // The panel starts hidden and has a single Image child.
            GameObject panel = Node("FullScreen", parent, false);
            Node<Image>("Image", panel.transform);
            return panel;
        }

        static GameObject MoreAppPanel(Transform parent)
        {
            GameObject panel = Node("MoreApp", parent, false);
            MoreApp moreApp = panel.AddComponent<MoreApp>();
            moreApp.Container = Node("Container", panel.transform);
            // Both tiles sit at y -60, and the list of shown items starts empty.
            moreApp.ItemPrefab = new[] { MoreAppTile(-60), MoreAppTile(-60) };
            moreApp.MoreAppItem = new List<GameObject>();
            return panel;
        }

        // The tile's child 1 is the loading mark that Item destroys once the thumbnail is in.
        static GameObject MoreAppTile(float y)
        {
            // The tile has no parent, since it is only used as a prefab.
            GameObject tile = Node("MoreAppItem", null);
            ((RectTransform)tile.transform).anchoredPosition = new Vector2(0, y);
            Item item = tile.AddComponent<Item>();
            item.image = Node<Image>("Thumbnail", tile.transform);
            Node("Loading", tile.transform);
            item.Title = Label("Title", tile.transform);
            item.Description = Label("Description", tile.transform);
            Image star = Node<Image>("Star", tile.transform);
            star.sprite = Art("star")[0];
            item.Star = star.gameObject;
            // The panel keeps what Engine.Asset returns, not the tile itself.
            return Engine.Asset(tile);
        }

        // Children in the order Home and CartController index them: 0 shop, 3 free coins.
        static CartController Cart(Transform parent)
        {
            // Children of the cart in creation order are ShopPanel 0, PopUp 1, NotEnoughPopup 2
            // and GetFreeCoinPopup 3, the indices the comment above names.
            CartController cart = Node<CartController>("Cart", parent, false);
            cart.ShopPanel = Node<Animator>("ShopPanel", cart.transform).gameObject;
            // One count label per item, in the order Boom, Rocket, Hammer, Spiral.
            cart.AmountItem = new[] { "Boom", "Rocket", "Hammer", "Spiral" }.Select(n => Label(n + "Count", cart.ShopPanel.transform)).ToArray();
            cart.coinNumbers = new[] { Label("Coins", cart.ShopPanel.transform) };
            cart.PopUp = Node("PopUp", cart.transform, false);
            cart.NotEnoughPopup = Node<Animator>("NotEnoughPopup", cart.transform, false).gameObject;
            cart.GetFreeCoinPopup = Node<Animator>("GetFreeCoinPopup", cart.transform, false).gameObject;
            Transform free = cart.GetFreeCoinPopup.transform;
            // The rate button sits one level deeper than the video and install buttons, inside its
            // own RateOffer node.
            cart.rateApp = Node<Button>("RateButton", Node("RateOffer", free).transform);
            cart.watchVideo = Node<Button>("VideoButton", free);
            cart.installApp = Node<Button>("InstallButton", free);
            InstallAppController install = Node<InstallAppController>("InstallList", free);
            install.ListParent = Node("Content", install.transform).transform;
            install.ItemPrefab = InstallRow();
            return cart;
        }

        static GameObject InstallRow()
        {
            // Built without a parent and returned through Engine.Asset, so InstallAppController
            // gets a prefab row rather than a scene object.
            InstallAppItem row = Node<InstallAppItem>("InstallAppItem", null);
            row.icon = Node<Image>("Icon", row.transform);
            row.appname = Label("Name", row.transform);
            row.description = Label("Description", row.transform);
            row.coin = Label("Coin", row.transform);
            row.Loading = Node("Loading", row.transform);
            row.GetButton = Node<Button>("GetButton", row.transform);
            return Engine.Asset(row.gameObject);
        }

        static void BuildHome()
        {
            // Music and Sound are root objects, created before the canvas.
            Audio();
            Transform canvas = Node("Canvas", null).transform;
            Home home = Node<Home>("Home", canvas);
            home.FullScreen = FullScreenPanel(canvas);
            home.MoreApp = MoreAppPanel(canvas);
            // Buttons are sound then music, and the four sprites are listed in the order muted or
            // on for sound, then on or muted for music.
            home.AudioButton = new[] { Node<Image>("SoundButton", canvas), Node<Image>("MusicButton", canvas) };
            home.AudioSprites = Art("sound-muted", "sound-on", "music-on", "music-muted");
            home.ItemRewardSprites = Art("boom", "rocket", "hammer", "spiral");
            home.Setting = Node("Setting", canvas, false);
            Node<Animation>("SettingPanel", home.Setting.transform);
            // Only one of the login and logout nodes starts active: LoginFB.
            home.LoginFB = Node("LoginFB", canvas);
            home.LogoutFB = Node("LogoutFB", canvas, false);
            home.DailyReward = Node("DailyReward", canvas, false);
            Label("Title", home.DailyReward.transform, "Daily reward");
            Node<Button>("Ok", home.DailyReward.transform);
            Node<Image>("ItemImage", home.DailyReward.transform);
            home.CartUI = Cart(canvas).gameObject;
        }

        static void BuildSelectMap()
        {
            Transform canvas = Node("Canvas", null).transform;
            VGAdsController ads = Node<VGAdsController>("VGAdsController", canvas);
            ads.FullScreen = FullScreenPanel(canvas);
            ads.MoreApp = MoreAppPanel(canvas);
            // The camera is a root object, outside the canvas.
            Node<CameraMovement>("MapCamera", null);
        }

        static Jewel NewJewel(string name, Transform parent)
        {
            // Jewels start inactive; the collider is on the jewel itself, and the Animator on its
            // Render child.
            Jewel jewel = Node<Jewel>(name, parent, false);
            jewel.gameObject.AddComponent<Collider2D>();
            jewel.Render = Node<SpriteRenderer>("Render", jewel.transform);
            jewel.RenderAnimator = jewel.Render.gameObject.AddComponent<Animator>();
            return jewel;
        }

        static JewelCrash Crash(string name, JewelCrash.Box box, Transform parent)
        {
            // Each crash effect starts inactive and keeps its box kind and its own Animator.
            JewelCrash crash = Node<JewelCrash>(name, parent, false);
            crash.box = box;
            crash.animator = crash.gameObject.AddComponent<Animator>();
            return crash;
        }

        static List<JewelCrash> Pool(string name, JewelCrash.Box box, Transform parent, int count)
        {
            // All members of a pool share one name and one parent.
            return Enumerable.Range(0, count).Select(i => Crash(name, box, parent)).ToList();
        }

        static GameObject Particles(string name, Transform parent, bool active = true)
        {
            // Every particle object also gets a Renderer.
            GameObject go = Node<ParticleSystem>(name, parent, active).gameObject;
            go.AddComponent<Renderer>();
            return go;
        }

        static GameObject EggCrash(Transform parent)
        {
            JewelCrash egg = Crash("EggCrash", JewelCrash.Box.EGG, parent);
            Particles("Shell", egg.transform);
            return egg.gameObject;
        }

        static GameObject Popup(string name, Transform parent)
        {
            // The holder starts hidden while its Popup child is active, so showing the holder
            // shows the popup.
            GameObject ui = Node(name, parent, false);
            Node<Animator>("Popup", ui.transform);
            return ui;
        }

        static GameObject[] EffectPrefabs(Transform board)
        {
            // Twenty slots indexed by position. Named slots get a SpriteRenderer object, and slots
            // with an empty name are filled by the lines below.
            var prefabs = new GameObject[20];
            string[] names = { "JewelBoom", "Lighting", "Effect2", "MagicCircle", "", "Effect5", "BirdCrash", "", "Effect8", "HeartBonus",
                "", "Energy", "ItemEffect", "Fire", "", "", "", "", "LifeLight", "RocketBeam" };
            for (int i = 0; i < names.Length; i++)
                if (names[i] != "")
                    prefabs[i] = Node<SpriteRenderer>(names[i], null).gameObject;
            // Slot 12 is the only one that also gets an Animation.
            prefabs[12].AddComponent<Animation>();
            prefabs[7] = Node("Tornado", null);
            Node<SpriteRenderer>("Sprite", prefabs[7].transform);
            Node<TextMesh>("Count", prefabs[7].transform).text = "3";
            prefabs[10] = Crash("IceCrash", JewelCrash.Box.ICECRASH, null).gameObject;
            prefabs[14] = Crash("RocketFire", JewelCrash.Box.ROCKETFIRE, null).gameObject;
            prefabs[15] = Crash("JewelCrash", JewelCrash.Box.JEWELCRASH, null).gameObject;
            prefabs[16] = Particles("Feathers", null);
            prefabs[17] = EggCrash(null);
            // Only slot 4 is still null here. Each of the other nineteen is switched on and passed
            // to Engine.Asset, including the crash prefabs, which Crash created inactive.
            foreach (GameObject prefab in prefabs.Where(p => p != null))
            {
                prefab.SetActive(true);
                Engine.Asset(prefab);
            }
            // Not a prefab: the "no more move" banner of the scene, shown by EffectManager.
            prefabs[4] = Node<SpriteRenderer>("NoMoreMove", board, false).gameObject;
            return prefabs;
        }

        static void FillRes(Res res, Transform board)
        {
            // Ten jewel sprites. Index 9 is the one BuildPlay gives the virus, together with
            // JewelType 9.
            res.jewelSprites = Art("jewel0", "jewel1", "jewel2", "jewel3", "jewel4", "jewel5", "magic", "jewel7", "jewel8", "virus");
            res.BoomPowerSprite = Art("boom", 6);
            res.LightPowerSprite = Art("light", 6);
            res.FzBoomSprites = Art("freeze", 6);
            res.BoxSprites = Art("box", 4);
            res.EnergySprites = Art("energy", 6);
            res.ItemSprite = Art("item", 9);
            res.SuperBird = Art("superbird")[0];
            res.jewelsMaterial = Assets<Material>("jewel", 6);
            res.featherMaterial = Assets<Material>("feather", 6);
            res.eggMaterial = Assets<Material>("egg", 6);
            // Nine controllers: bird0 to bird5, then jewel0 to jewel2.
            res.runtimeAnimatorController = Assets<RuntimeAnimatorController>("bird", 6)
                .Concat(Assets<RuntimeAnimatorController>("jewel", 3)).ToArray();
            // Twelve prefabs named Border0 to Border11. Their names start with Border, which keeps
            // them out of Commands.ShowTree.
            res.BorderPrefabs = Enumerable.Range(0, 12).Select(i => Engine.Asset(Node<SpriteRenderer>("Border" + i, null).gameObject)).ToArray();
            res.EffectPrefabs = EffectPrefabs(board);
        }

        static void BuildPlay()
        {
            Audio();
            // The camera object carries only the raycaster, which GameController receives below.
            Physics2DRaycaster raycaster = Node<Physics2DRaycaster>("MainCamera", null);
            Res res = Node<Res>("Res", null);
            Node<Common>("Common", null);
            Node<Help>("Help", null);
            Node<testscript>("Debug", null);
            Transform main = Node("Main", null).transform;
            Transform ui = Node("Canvas", null).transform;

            GribManager grib = Node<GribManager>("Board", main);
            // Board children in order: 0 Frame, 1 Cells, 2 Jewels, 3 Effects, 4 Target. The code
            // below reaches them by these indices.
            grib.Parent = new[] { "Frame", "Cells", "Jewels", "Effects", "Target" }.Select(n => Node(n, grib.transform).transform).ToArray();
            Node<TextMesh>("Count", grib.Parent[4]);
            Node<SpriteRenderer>("Bird", grib.Parent[4]);
            Node<TextMesh>("Text", grib.Parent[4]);
            // 72 cells form 8 columns by 9 rows, with the column n % 8 and the row n / 8.
            grib.Cells = new Cell[72];
            for (int n = 0; n < grib.Cells.Length; n++)
            {
                // Cell n = 10 is named "Cell2,1" and placed at (1.18, 0.59), 0.59 apart on each
                // axis; every cell starts inactive.
                Cell cell = grib.Cells[n] = Node<Cell>("Cell" + n % 8 + "," + n / 8, grib.Parent[1], false);
                cell.transform.localPosition = new Vector3(n % 8 * 0.59f, n / 8 * 0.59f);
                cell.Render = cell.gameObject.AddComponent<SpriteRenderer>();
                // Each cell gets its own sprite object rather than a shared one.
                cell.Render.sprite = Art("cell")[0];
                cell.WinSprite = Art("cell-win")[0];
            }
            // A pool of 100 inactive jewels under the Jewels node.
            grib.JewelsBox = Enumerable.Range(0, 100).Select(i => NewJewel("Jewel", grib.Parent[2])).ToList();
            grib.boxSpriteRenderer = Node<SpriteRenderer>("Box", grib.Parent[3], false);
            grib.boxSpriteRenderer.gameObject.AddComponent<Animation>();
            Node<Animation>("Lid", grib.boxSpriteRenderer.transform);
            // Run after the board exists, because the effect prefabs need its Effects node for the
            // banner in slot 4.
            FillRes(res, grib.Parent[3]);

            Supporter supporter = Node<Supporter>("Supporter", null);
            supporter.Hint = Node<SpriteRenderer>("Hint", main, false).gameObject;

            GameController game = Node<GameController>("GameController", null);
            game.Raycaster = raycaster;
            // The virus is a separate jewel outside JewelsBox. Commands.ShowBoard marks it by
            // comparing against this object.
            game.Virus = NewJewel("Virus", grib.Parent[2]);
            game.Virus.JewelType = 9;
            game.Virus.Render.sprite = res.jewelSprites[9];
            string[] items = { "SuperBird", "Hammer", "Boom", "Spiral", "Rocket" };
            // Only the first button, SuperBird, starts inactive, because i > 0 is false for index
            // 0.
            game.ItemColliders = items.Select((n, i) => Node<Collider2D>(n + "Button", ui, i > 0)).ToArray();
            game.Items = items.Select((n, i) => Node<GameItem>(n + "Item", ui)).ToArray();
            for (int i = 0; i < items.Length; i++)
                game.Items[i].Type = (Valuables.Item)i;

            EffectManager effects = Node<EffectManager>("EffectManager", main);
            Transform effectParent = grib.Parent[3];
            effects.mainParent = main;
            effects.EffectParent = effectParent;
            effects.JewelCrashBox = Pool("JewelCrash", JewelCrash.Box.JEWELCRASH, effectParent, 12);
            effects.BoomBox = Pool("Boom", JewelCrash.Box.BOOM, effectParent, 6);
            effects.BonusEffectBox = Pool("Bonus", JewelCrash.Box.BONUS, effectParent, 6);
            effects.SetBox = Pool("RocketSet", JewelCrash.Box.SET, effectParent, 4);
            effects.IceCrashBox = Pool("IceCrash", JewelCrash.Box.ICECRASH, effectParent, 4);
            effects.ScoreBox = new List<JewelCrash>();
            for (int i = 0; i < 20; i++)
            {
                // Each score effect gets its own inactive holder while the effect itself is
                // active, so it shows once its holder is switched on.
                JewelCrash score = Crash("Score", JewelCrash.Box.SCORE, Node("ScoreHolder", effectParent, false).transform);
                score.gameObject.SetActive(true);
                score.Score = score.gameObject.AddComponent<TextMesh>();
                score.gameObject.AddComponent<Animation>();
                effects.ScoreBox.Add(score);
            }
            effects.birdFlyingBox = Enumerable.Range(0, 8).Select(i => Node<BirdFlying>("BirdFlying", main, false)).ToList();
            foreach (BirdFlying bird in effects.birdFlyingBox)
                bird.animator = bird.gameObject.AddComponent<Animator>();
            effects.ItemEffectBox = new List<GameObject>();
            effects.SuperBird = Node("SuperBird", ui).transform;
            effects.Trap = Node<Animation>("Trap", main).transform;
            effects.Hearts = Enumerable.Range(0, 4).Select(i => Node<Animator>("Heart" + i, ui, false).gameObject).ToArray();
            effects.SuperBirdEnergy = Node<Image>("SuperBirdEnergy", ui);
            // The energy bar starts empty and its Animator disabled.
            effects.SuperBirdEnergy.fillAmount = 0;
            effects.SuperBirdEnergy.gameObject.AddComponent<Animator>().enabled = false;
            // Ready starts hidden, Idle shown.
            effects.superBirdEffect = new[] { Node("SuperBirdReady", ui, false), Node("SuperBirdIdle", ui) };
            // Order is Score, which starts at "0", then Target, then Level.
            effects.UIText = new[] { Label("Score", ui, "0"), Label("Target", ui), Label("Level", ui) };
            effects.Tesla = new[] { Node("Tesla", main, false) };
            effects.ItemAnimation = items.Select(n => Node<Animator>(n + "Animation", ui).gameObject).ToArray();
            effects.magicEffectParent = Node("MagicEffects", main, false).transform;
            Node("Circle", effects.magicEffectParent);
            Node("Ray", effects.magicEffectParent);
            // The holder starts hidden and already has Circle and Ray, so the three MagicEffect
            // objects are its children 2 to 4.
            effects.magicEffect = Enumerable.Range(0, 3).Select(i => Node<MagicEffect>("MagicEffect", effects.magicEffectParent, false)).ToList();
            foreach (MagicEffect magic in effects.magicEffect)
            {
                magic.Render = magic.gameObject.AddComponent<SpriteRenderer>();
                Particles("Sparks", magic.transform);
            }
            effects.magicMaterial = new Material { name = "magic" };
            effects.TornadoText = new List<TextMesh>();
            effects.Rocketfire = Pool("RocketFire", JewelCrash.Box.ROCKETFIRE, effectParent, 2).Select(c => c.gameObject).ToList();
            effects.BirdEscapeObj = Enumerable.Range(0, 4).Select(i => Particles("Feathers", effectParent, false)).ToList();
            effects.EggCrashBox = Enumerable.Range(0, 4).Select(i => EggCrash(effectParent)).ToList();

            GPButtonController buttons = Node<GPButtonController>("GPButtonController", ui);
            buttons.PauseUI = Popup("PauseUI", ui);
            // The scripts switch only the game-over popup, never its holder.
            buttons.GameOverUI = Node("GameOverUI", ui);
            // The popup starts hidden under a holder that stays active.
            Node<Animator>("Popup", buttons.GameOverUI.transform, false);
            buttons.WinTitle = Node("WinTitle", ui, false);
            // WinUI starts hidden, with a Title and an active Popup child.
            buttons.WinUI = Node("WinUI", ui, false);
            Node("Title", buttons.WinUI.transform);
            Node<Animator>("Popup", buttons.WinUI.transform);
            buttons.RateUI = Popup("RateUI", ui);
            // The play scene's store is the same cart layout as the home scene's.
            buttons.StoreUI = Cart(ui).gameObject;

            Ads ads = Node<Ads>("Ads", ui);
            ads.invitepanel = Node<Animator>("InvitePanel", ui, false).gameObject;
            InviteHandler invite = Node<InviteHandler>("InviteHandler", ui);
            invite.loadingPanel = Node("Loading", ads.invitepanel.transform);
            invite.stateSprites = Art("unchecked", "partial", "checked");
            invite.btnInvite = Node<Button>("InviteButton", ads.invitepanel.transform).gameObject;
            invite.btnSlctAll = Node<Image>("SelectAll", ads.invitepanel.transform).gameObject;
            invite.listInviteContainer = Node("Friends", ads.invitepanel.transform);
            // The friend row is built without a parent and passed to Engine.Asset as the prefab
            // for invite list rows.
            ListItemInvite friend = Node<ListItemInvite>("Friend", null);
            friend.txtName = Label("Name", friend.transform);
            friend.imgPic = Node<Image>("Picture", friend.transform);
            friend.tglBtn = Node<Toggle>("Toggle", friend.transform);
            invite.itemInvitePref = friend;
            Engine.Asset(friend.gameObject);

            SocialHandler social = Node<SocialHandler>("SocialHandler", ui);
            social.BTN_Facebook = Node<Button>("FacebookButton", ui);
            social.BTN_Twitter = Node<Button>("TwitterButton", ui);

            LeaderBoardManager board = Node<LeaderBoardManager>("LeaderBoard", ui);
            board.DebugText = Label("DebugText", board.transform);
            board.loadingPanel = Node("Loading", board.transform, false);
            board.listLeaderboardContainer = Node("Rows", board.transform);
            // The prefab row is made without a parent and so is active, while the three rows under
            // Rows start hidden.
            board.itemLeaderPref = LeaderboardRow(null);
            Engine.Asset(board.itemLeaderPref.gameObject);
            board.listLeaderboard = Enumerable.Range(0, 3).Select(i => LeaderboardRow(board.listLeaderboardContainer.transform)).ToList();

            Node<fpsdisplay1>("FPS", ui).textui = Label("FPSText", ui);
        }

        static ListItemLeaderboard LeaderboardRow(Transform parent)
        {
            // The row is active only when it has no parent, which makes the prefab active and
            // every row placed in the list start hidden.
            ListItemLeaderboard row = Node<ListItemLeaderboard>("Row", parent, parent == null);
            row.txtName = Label("Name", row.transform);
            row.txtScore = Label("Score", row.transform);
            row.imgPic = Node<Image>("Picture", row.transform);
            return row;
        }
    }
}
