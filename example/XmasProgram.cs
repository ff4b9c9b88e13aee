/*
 * Registers three scenes (0 start menu, 1 level, 2 credits) and builds each in code from empty
 * objects, added components and assigned fields, with no art. BuildLevel calls its helpers in a
 * fixed order. The LevelContext and its LevelHud must exist before Hud runs, because Hud writes
 * into level.HUD. The start menu and the pause page each get their own options page and confirm
 * box from the same two builders. Template objects such as the elf, Santa, Krampus and the crowd
 * member are made once and handed to spawners and death handlers as prefabs.
 */
using System.Collections.Generic;
using BelveRio.Core;
using Selnetor;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The Christmas shooter: scene 0 the start menu, scene 1 the level, scene "Credits". Art is
    /// left out: models, effects and sounds are empty objects. The hero stands at (0, 1, 0) and
    /// looks along +z; a tap on "Screen" shoots through the middle of the screen, so an NPC moved
    /// onto that line (e.g. "move Segway 0 1 8") is hit.
    /// </summary>
    public static class XmasProgram
    {
        public static void Register()
        {
            // The indices 0, 1 and 2 are the scene numbers; the builders are only passed along
            // here.
            EngineHost.RegisterScene(0, "StartMenu", BuildStartMenu);
            EngineHost.RegisterScene(1, "Level1", BuildLevel);
            EngineHost.RegisterScene(2, "Credits", BuildCredits);
        }

        static void BuildStartMenu()
        {
            // BuildLevel repeats these two calls, while the credits scene has neither.
            Build.Add<XmasSettingsLoader>("SettingsLoader");
            Sounds();
            // The music source is handed to the start page below rather than looked up by it.
            var music = Build.Add<AudioSource>("Music");

            var canvas = Build.Ui("Canvas", null);
            var start = Build.Ui("StartPage", canvas).gameObject.AddComponent<xmasStartPage>();
            start.StartButton = Build.Button("Start", start.transform, "start", false);
            start.Settings = Build.Button("Settings", start.transform, "settings", false);
            start.Exit = Build.Button("Exit", start.transform, "exit", false);
            start.Music = music;
            // Both helpers build their pages under the canvas, not under the start page, and
            // return them inactive.
            start.OptionsPage = Options(canvas);
            start.ConfirmBox = ConfirmBox(canvas);

            // Zooms in from a tenth of full size over the menu.
            var logo = Build.Ui("Logo", canvas).gameObject.AddComponent<LogoScreen>();
            logo.Background = Build.Ui("LogoBackground", logo.transform);
            logo.Background.gameObject.AddComponent<Image>();
            logo.ImageToZoom = Build.Ui("LogoImage", logo.transform);
            logo.ImageToZoom.gameObject.AddComponent<Image>();
            // Vector3.one * 0.1 is (0.1, 0.1, 0.1), so the image shrinks evenly on all axes.
            logo.ImageToZoom.localScale = Vector3.one * 0.1f;
            logo.ZoomFinishedSound = Build.Add<AudioSource>("LogoSound", logo.transform);
        }

        static void BuildLevel()
        {
            Build.Add<XmasSettingsLoader>("SettingsLoader");
            Sounds();
            var sun = Build.Add<Light>("Sun");
            sun.gameObject.AddComponent<SceneAmbientLight>();
            // The centre is at y -0.5 and the height is 1, so the top face lies at y 0 (-0.5 +
            // 0.5). The ground spans x and z from -100 to 100.
            Box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200));

            Hero();
            var hud = Build.Ui("HUD", null);
            var level = Build.Add<LevelContext>("Level");
            level.NextLevelName = "End";
            level.Music = Build.Add<LevelMusic>("LevelMusic", level.transform);
            level.Music.Tracks = new[] { Build.Add<AudioSource>("LevelTrack", level.Music.transform) };
            // Must come before the Hud call, because Hud sets level.HUD.FadeGraphic and would
            // throw a NullReferenceException if HUD were still unset.
            level.HUD = hud.gameObject.AddComponent<LevelHud>();
            // "Boss" plays when the boss spawns; "End" when it dies, so the level goes on to Krampus.
            var cinematics = Build.Add<CinematicPlayer>("Cinematics");
            Build.Obj("Boss", cinematics.transform).SetActive(false);
            Build.Obj("End", cinematics.transform).SetActive(false);

            // Adds the shooter, health, pause button, fade and pause page to the same HUD object.
            Hud(hud, level);
            var mission = Build.Add<MissionBase>("Mission");
            // StoryText returns the display inactive.
            mission.StoryDisplay = StoryText(hud);

            Npcs();
            // The pickup is created here and then given its position, collider and models by
            // GunPickup.
            GunPickup(Build.Add<xmasGunPickup>("GunPickup"));
            PowerUp();
            Crowd();
            // Both of these put their labels on the HUD, so it is passed in.
            Ending(hud);
            Props(hud);
        }

        static void BuildCredits()
        {
            var canvas = Build.Ui("Canvas", null);
            // The credits scene is a single text label with no buttons.
            Build.Label("Credits", canvas, "Merry Christmas! Thanks for playing.");
        }

        /// <summary>The shared sounds; "Button" is the click every page plays.</summary>
        static void Sounds()
        {
            var sounds = Build.Add<SharedSoundManager>("Sounds");
            // The SoundPack named "Button" gets its own AudioSource on the same object.
            Build.Add<SoundPack>("Button", sounds.transform).gameObject.AddComponent<AudioSource>();
        }

        /// <summary>A box collider: the transform's unit cube scaled to size.</summary>
        static Collider Box(string name, Transform parent, Vector3 position, Vector3 size, bool trigger = false)
        {
            var box = Build.At<Collider>(name, parent, position);
            // The scale is the whole size, so a size of (2, 4, 2) gives a box 2 wide, 4 high and 2
            // deep around the position.
            box.transform.localScale = size;
            // The default false gives a solid collider; true gives a trigger that reports
            // overlaps.
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>A pressable element (SimpleEventButton) with an Image to tint and a label.</summary>
        static SimpleEventButton EventButton(string name, Transform parent, string label)
        {
            var rt = Build.Ui(name, parent);
            // The Image is added before the button component, so the Image is already there when
            // SimpleEventButton is attached.
            rt.gameObject.AddComponent<Image>();
            Build.Label("Label", rt, label);
            return rt.gameObject.AddComponent<SimpleEventButton>();
        }

        /// <summary>A row of options: a container whose child buttons give 0, 1, 2... by order.</summary>
        static Transform Row(string name, Transform parent, params string[] labels)
        {
            var row = Build.Ui(name, parent);
            // The row's caption comes first among its children, named after the row (e.g.
            // "DifficultyLabel" showing "Difficulty").
            Build.Label(name + "Label", row, name);
            foreach (string label in labels)
            {
                // Each button is named and labelled with the same string and comes after the
                // caption, in the order of the arguments.
                EventButton(label, row, label);
            }
            return row;
        }

        static xmasOptionsPage Options(Transform canvas)
        {
            var page = Build.Ui("OptionsPage", canvas).gameObject.AddComponent<xmasOptionsPage>();
            // Three options here, two for InvertY and four for each of the other rows.
            page.DifficultyButtons = Row("Difficulty", page.transform, "Easy", "Normal", "Hard");
            page.InvertYButtons = Row("InvertY", page.transform, "Inverted", "NotInverted");
            page.LookSensitivityButtons = Row("Sensitivity", page.transform, "Sensitivity0", "Sensitivity1", "Sensitivity2", "Sensitivity3");
            page.LookSmoothButtons = Row("Smoothing", page.transform, "Smoothing0", "Smoothing1", "Smoothing2", "Smoothing3");
            page.MusicButtons = Row("MusicVolume", page.transform, "Music0", "Music1", "Music2", "Music3");
            page.SfxButtons = Row("SfxVolume", page.transform, "Sfx0", "Sfx1", "Sfx2", "Sfx3");
            page.ExitButton = EventButton("Back", page.transform, "back");
            // Hidden until one of the pages that holds it opens it.
            page.gameObject.SetActive(false);
            return page;
        }

        static Confirm ConfirmBox(Transform canvas)
        {
            var confirm = Build.Ui("Confirm", canvas).gameObject.AddComponent<Confirm>();
            confirm.Message = Build.Label("Message", confirm.transform);
            confirm.OkButton = Build.Button("OK", confirm.transform, "ok", false);
            confirm.CancelButton = Build.Button("Cancel", confirm.transform, "cancel", false);
            // Hidden, like the options page, until a page that holds it uses it.
            confirm.gameObject.SetActive(false);
            return confirm;
        }

        /// <summary>
        /// The player: tagged Player, a collider to walk into triggers, the main camera looking
        /// along +z and a muzzle flash that each shot shows.
        /// </summary>
        static void Hero()
        {
            // At (0, 1, 0), the point that CrowdFocus and the summary's shot line refer to.
            var hero = Build.At<Hero>("Hero", null, new Vector3(0, 1, 0));
            hero.gameObject.tag = "Player";
            hero.gameObject.AddComponent<Collider>();
            hero.gameObject.AddComponent<HeroDifficultyHealthSetter>();
            // Both points have x 0 and height 1.2 and differ by 10 in z, which gives the level +z
            // view.
            Build.Camera("HeroCamera", hero.transform, new Vector3(0, 1.2f, 0), new Vector3(0, 1.2f, 10), "MainCamera");
            var flash = Build.Add<ShootActivator>("MuzzleFlash", hero.transform);
            // The flash object is shown for 0.2 seconds after each shot.
            flash.Duration = 0.2f;
            flash.ActivationObject = Build.Obj("Flash", flash.transform).transform;
            // Starts hidden; ShootActivator only shows it on a shot.
            flash.ActivationObject.gameObject.SetActive(false);
        }

        static void Hud(RectTransform hud, LevelContext level)
        {
            // Full screen: UI objects sit at their screen pixel, so the tap lands in the middle.
            var shooter = hud.gameObject.AddComponent<ScreenTapShooter>();
            shooter.ScreenButton = Build.Button("Screen", hud, "", false);
            // (540, 960) is the middle only on a 1080 by 1920 screen, since each coordinate is
            // half of that size.
            shooter.ScreenButton.transform.position = new Vector3(540, 960, 0);

            var health = hud.gameObject.AddComponent<fpsShooterHealth>();
            // A clear base colour leaves the screen untinted when no splatter is shown.
            health.BaseColor = Color.clear;
            health.RegenHealthRate = 1;
            // The two ranges meet at 0.3 without overlapping, and the darker red goes with the
            // lower range, 0 to 0.3.
            health.Splatters = new[]
            {
                new fpsShooterHealth.SplatterInfo { Splatter = Build.Ui("Splatter", hud).gameObject.AddComponent<Image>(), EffectiveRange = new Vector2(0.3f, 0.7f), FullColor = Color.red },
                new fpsShooterHealth.SplatterInfo { Splatter = Build.Ui("HeavySplatter", hud).gameObject.AddComponent<Image>(), EffectiveRange = new Vector2(0, 0.3f), FullColor = new Color(0.5f, 0, 0, 1) }
            };

            Build.Button("Pause", hud, "pause", false).gameObject.AddComponent<MobilePauseButton>();
            level.HUD.FadeGraphic = Build.Ui("Fade", hud).gameObject.AddComponent<Image>();
            // The fade starts hidden.
            level.HUD.FadeGraphic.gameObject.SetActive(false);

            var pause = Build.Ui("PausePage", hud).gameObject.AddComponent<xmasPausePage>();
            Build.Label("PauseTitle", pause.transform, "paused");
            pause.Resume = Build.Button("Resume", pause.transform, "resume", false);
            pause.Settings = Build.Button("Settings", pause.transform, "settings", false);
            pause.Exit = Build.Button("Exit", pause.transform, "exit", false);
            // Deactivated before its options page and confirm box are attached. These are new
            // copies under the HUD, not the ones on the start menu.
            pause.gameObject.SetActive(false);
            pause.OptionsPage = Options(hud);
            pause.ConfirmBox = ConfirmBox(hud);
            // The level holds the pause page, which is how the pause flow reaches it.
            level.PausePage = pause;
        }

        /// <summary>The level's opening text, one page a tap on "Next"; the mission shows it.</summary>
        static StoryTextDisplay StoryText(RectTransform hud)
        {
            var display = Build.Ui("StoryText", hud).gameObject.AddComponent<StoryTextDisplay>();
            display.TextBlock = "Krampus has taken Santa's workshop.#Shoot the elves on their segways and snowmobiles.#Santa is waiting at the end.";
            display.TextControl = Build.Label("StoryLine", display.transform);
            display.NextButton = EventButton("Next", display.transform, "next");
            // Built hidden; the mission holds it through StoryDisplay.
            display.gameObject.SetActive(false);
            return display;
        }

        /// <summary>An NPC: NpcCore, a collider to be shot and an empty model with a renderer.</summary>
        static NpcCore Npc(GameObject body, Vector3 position, float health)
        {
            // The component goes onto the given body, which is either a fresh object or a prefab
            // instance.
            var npc = body.AddComponent<NpcCore>();
            npc.transform.position = position;
            // The "NPC" tag is set here, and the flyer sets it by hand, since it is not built
            // through this method.
            npc.gameObject.tag = "NPC";
            npc.MaxHealth = health;
            npc.gameObject.AddComponent<Collider>();
            // "Model" is an empty child that holds only the renderer.
            Build.Add<MeshRenderer>("Model", npc.transform);
            return npc;
        }

        static Transform Prefab(string name)
        {
            // Returns the transform because every caller stores prefabs as Transform fields.
            return EngineHost.CreatePrefab(name).transform;
        }

        static void Npcs()
        {
            // The segway at x -6 and the snowmobile at x 6 sit on either side of the shot line at
            // x 0, so neither is hit until it is moved onto that line.
            var segway = Npc(Build.Obj("Segway"), new Vector3(-6, 1, 10), 50).gameObject.AddComponent<SegwayDeathHandler>();
            segway.Prefab = Prefab("SegwayWreck");
            segway.gameObject.AddComponent<doNothingResolver>();

            var snowmobile = Npc(Build.Obj("Snowmobile"), new Vector3(6, 1, 10), 50).gameObject.AddComponent<SnowmobileDeathHandler>();
            var rider = Prefab("ElfRider").gameObject.AddComponent<FlipOnSpawn>();
            rider.flipObject = Build.Obj("Body", rider.transform).transform;
            // FlipOnSpawn's end is set to 360 on the rider's "Body" child.
            rider.end = 360;
            snowmobile.ElfRiderPrefab = rider.transform;
            snowmobile.ExplosionPrefab = Explosion("SnowmobileExplosion").transform;
            snowmobile.SnowmobileObject = Prefab("SnowmobileWreck");
            // The wreck gets a Rigidbody so physics moves it.
            snowmobile.SnowmobileObject.gameObject.AddComponent<Rigidbody>();

            // Falls from the sky and bursts on the ground.
            var flyer = Build.At<DeadFlyer>("Flyer", null, new Vector3(-3, 8, 20));
            flyer.gameObject.AddComponent<Collider>();
            flyer.gameObject.tag = "NPC";
            // Starts at height 8 falling at 3 units per second; the Rigidbody's gravity speeds it
            // up from there.
            flyer.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(0, -3, 0);
            flyer.ExplosionPrefab = Explosion("FlyerExplosion");

            // Elves run at the hero and strike with a box in front of them once in reach.
            var elf = Npc(EngineHost.CreatePrefab("Elf"), Vector3.zero, 50);
            elf.gameObject.AddComponent<CharacterController>();
            // A 2.5-unit trigger cube centred on the elf; CloseCombatAttackObject refers to it.
            elf.CloseCombatAttackObject = Box("Claws", elf.transform, Vector3.zero, Vector3.one * 2.5f, true).transform;
            elf.gameObject.AddComponent<HeroAttacker>();
            var elfSpawn = Build.At<SpawnManager>("ElfSpawn", null, new Vector3(10, 1, 25));
            elfSpawn.NpcPrefab = elf.transform;
            // The spawn manager at (10, 1, 25) is limited to three elves.
            elfSpawn.TotalSpawns = 3;

            // Santa turns into Krampus when he dies; the Krampus lights come up meanwhile.
            var krampusLight = Build.Add<Light>("KrampusLight");
            var krampus = Npc(EngineHost.CreatePrefab("Krampus"), Vector3.zero, 150);
            // Krampus is twice the size of the other NPCs in each axis and has 150 health against
            // Santa's 100.
            krampus.transform.localScale = new Vector3(2, 2, 2);
            krampus.gameObject.AddComponent<KrampusDeathHandler>();
            krampus.gameObject.AddComponent<PlayerDeathAmbientLightRestore>();
            var santa = Npc(EngineHost.CreatePrefab("Santa"), Vector3.zero, 100);
            var santaDeath = santa.gameObject.AddComponent<SantaDeathHandler>();
            // Santa's death handler holds the Krampus template and the lights it brings up.
            santaDeath.KrampusPrefab = krampus.transform;
            santaDeath.ExplosionPrefab = Explosion("SantaExplosion").transform;
            santaDeath.SantaLaughingPrefab = Prefab("SantaLaughing");
            santaDeath.KrampusLights = new[] { krampusLight };
            var bossSpawn = Build.At<SpawnManager>("BossSpawn", null, new Vector3(-10, 1, 30));
            bossSpawn.NpcPrefab = santa.transform;
            bossSpawn.IsBoss = true;
            // The boss spawner uses Santa as its NPC and an interval of 10.
            bossSpawn.SpawnInterval = 10;
        }

        /// <summary>An explosion effect with two pieces that fly apart.</summary>
        static NpcExplosionExtender Explosion(string name)
        {
            var explosion = Prefab(name).gameObject.AddComponent<NpcExplosionExtender>();
            Build.At<Rigidbody>("Piece1", explosion.transform, new Vector3(-0.5f, 0.5f, 0));
            // The two pieces sit mirrored at x -0.5 and 0.5, half a unit up.
            Build.At<Rigidbody>("Piece2", explosion.transform, new Vector3(0.5f, 0.5f, 0));
            Build.Add<AudioSource>("Bang", explosion.transform);
            return explosion;
        }

        /// <summary>One model and colour per NpcHurtType value, in the enum's order.</summary>
        static void GunPickup(xmasGunPickup pickup)
        {
            pickup.transform.position = new Vector3(3, 1, 5);
            // A trigger, so walking into the pickup reports an overlap instead of blocking the
            // hero.
            pickup.gameObject.AddComponent<Collider>().isTrigger = true;
            pickup.Type = NpcHurtType.Fire;
            var models = new List<Transform>();
            // The five model names pair by index with the five colours below; for example, index 3
            // is FlameGun with red.
            foreach (string model in new[] { "NoGun", "Gun", "FreezeGun", "FlameGun", "Cannon" })
            {
                models.Add(Build.Obj(model, pickup.transform).transform);
            }
            pickup.GunModels = models.ToArray();
            pickup.GunColors = new[] { Color.white, Color.yellow, new Color(0, 1, 1, 1), Color.red, new Color(1, 0.5f, 0, 1) };
            pickup.AnimatedLight = Build.Add<Light>("PickupLight", pickup.transform);
            pickup.Particles = Build.Add<ParticleSystem>("Particles", pickup.transform);
        }

        static void PowerUp()
        {
            // A trigger cube at (-3, 1, 5), the mirror of the gun pickup at x 3; PowerUpTrigger
            // and PowerUp sit on the same object.
            var power = Box("PowerUp", null, new Vector3(-3, 1, 5), Vector3.one, true).gameObject.AddComponent<PowerUpTrigger>();
            power.Model = Build.Obj("PowerUpModel", power.transform).transform;
            power.gameObject.AddComponent<PowerUp>();
        }

        /// <summary>
        /// The crowd at z 30-34, facing the focus by the hero. Its members stand suspended until one
        /// is hurt; then all run between the three run points.
        /// </summary>
        static void Crowd()
        {
            var crowd = Build.At<xmasCrowdManager>("Crowd", null, new Vector3(0, 0, 32));
            crowd.RunPointsContainer = Build.Obj("RunPoints", crowd.transform).transform;
            Build.At<xmasCrowdRunPoint>("RunPoint1", crowd.RunPointsContainer, new Vector3(-20, 1, 40));
            Build.At<xmasCrowdRunPoint>("RunPoint2", crowd.RunPointsContainer, new Vector3(20, 1, 40));
            // Three run points: two at z 40, twenty units either side of x 0, and one further back
            // at z 60.
            Build.At<xmasCrowdRunPoint>("RunPoint3", crowd.RunPointsContainer, new Vector3(0, 1, 60));

            var member = Npc(EngineHost.CreatePrefab("CrowdMember"), Vector3.zero, 50);
            // The crowd member is made as a template and starts suspended.
            member.IsSuspended = true;
            var resolver = member.gameObject.AddComponent<HystericalPathTargetResolver>();
            resolver.IdleSound = Build.Add<AudioSource>("IdleSound", member.transform);
            resolver.RunningSoundContainer = Build.Obj("RunningSounds", member.transform).transform;
            Build.Add<AudioSource>("Scream", resolver.RunningSoundContainer);
            Build.Add<AudioSource>("Shout", resolver.RunningSoundContainer);
            resolver.DisableStuff = Build.Obj("Calm", member.transform).transform;
            // "Calm" and "Panic" are empty children that the resolver switches off and on.
            resolver.EnableStuff = Build.Obj("Panic", member.transform).transform;

            var placement = Build.At<xmasCrowdPlacementManager>("Placement", crowd.transform, new Vector3(0, 0, 32));
            // The focus is at (0, 1, 0), the hero's own position, so the crowd faces the hero.
            placement.CrowdFocus = Build.At<Transform>("CrowdFocus", null, new Vector3(0, 1, 0));
            // The only spawn source, so every spot gets a copy of this one member.
            placement.SpawnSources = new[] { member.transform };
            Build.At<xmasCrowdMemberPlacement>("Spot1", placement.transform, new Vector3(-4, 1, 30));
            Build.At<xmasCrowdMemberPlacement>("Spot2", placement.transform, new Vector3(0, 1, 30));
            // The spots at z 30, 30 and 34 give the 30 to 34 span, with x from -4 to 4.
            Build.At<xmasCrowdMemberPlacement>("Spot3", placement.transform, new Vector3(4, 1, 34));
        }

        /// <summary>
        /// The finale at z 50: the pillar rises out of the ground and the chains come down; once
        /// it stands, walking into it fades the screen and ends the level.
        /// </summary>
        static void Ending(RectTransform hud)
        {
            var ending = Build.Add<HellraiserEnding>("Ending");
            ending.KrampusPosition = Build.At<Transform>("KrampusSpot", ending.transform, new Vector3(0, 1, 55));
            // Krampus stands 5 units beyond the pillar at z 50 and the player 5 units before it.
            ending.PlayerPosition = Build.At<Transform>("PlayerSpot", ending.transform, new Vector3(0, 1, 45));
            // The centre is at y 2 and the height is 4, so the pillar spans y 0 to 4 and stands on
            // the ground's top face. It is a trigger, so it reports overlaps instead of blocking.
            var pillar = Box("Pillar", ending.transform, new Vector3(0, 2, 50), new Vector3(2, 4, 2), true).gameObject.AddComponent<PillarCollision>();
            pillar.EndDisplay = Build.Label("TheEnd", hud, "The End").transform;
            // "The End" starts hidden, and so does the ending phrase below.
            pillar.EndDisplay.gameObject.SetActive(false);
            pillar.EndingPhrase = Build.Add<AudioSource>("EndingPhrase", pillar.transform);
            pillar.EndingPhrase.gameObject.SetActive(false);
            ending.Pillar = pillar.transform;
            ending.PointLightCollection = Build.Obj("EndingLights", ending.transform).transform;
            Build.At<Light>("EndingLight1", ending.PointLightCollection, new Vector3(-3, 5, 50));
            Build.At<Light>("EndingLight2", ending.PointLightCollection, new Vector3(3, 5, 50));
            // The chains hang at height 8, with one hook 2 units to each side of the pillar's
            // axis.
            ending.ChainCollection = Build.At<Transform>("Chains", ending.transform, new Vector3(0, 8, 50));
            Build.At<HellRaiserHook>("Hook1", ending.ChainCollection, new Vector3(-2, 8, 50));
            Build.At<HellRaiserHook>("Hook2", ending.ChainCollection, new Vector3(2, 8, 50));
            ending.PillarParticles = Build.Add<ParticleSystem>("PillarParticles", ending.transform).transform;
            ending.EndingMusic = Build.Add<AudioSource>("EndingMusic", ending.transform);
            // The ending music starts switched off.
            ending.EndingMusic.gameObject.SetActive(false);
        }

        /// <summary>The level's moving and tinted props.</summary>
        static void Props(RectTransform hud)
        {
            var rotator = Build.At<AxisRotator>("Rotator", null, new Vector3(8, 1, 15));
            rotator.RotationAxis = AxisRotator.Axis.Y;
            // At 90 degrees a second about Y, a full turn takes 4 seconds (360 / 90).
            rotator.AnglePerSecond = 90;
            Build.At<SwingingLamp>("Lamp", null, new Vector3(-8, 4, 15));
            var marker = Build.At<MapMarkerComponent>("MapMarker", null, new Vector3(0, 0, 20));
            marker.InnerSphere = Build.Obj("InnerSphere", marker.transform).transform;

            // The mountain throws a walnut up every five seconds.
            var walnut = Prefab("Walnut");
            walnut.gameObject.AddComponent<WalnutDeris>();
            walnut.gameObject.AddComponent<Rigidbody>();
            var mountain = Build.At<MountainLevel>("Mountain", null, new Vector3(30, 0, 40));
            mountain.SpawnLocation = Build.At<Transform>("MountainTop", mountain.transform, new Vector3(30, 10, 40));
            // The mountain's NPC field takes the walnut template, and the walnut comes out at
            // MountainTop, 10 units above the base.
            mountain.NPC = walnut;

            var missile = Build.At<PlayerSeekingMissle>("Missile", null, new Vector3(0, 5, 80));
            missile.gameObject.AddComponent<NavMeshAgent>();
            // The missile carries both a NavMeshAgent and a Rigidbody.
            missile.gameObject.AddComponent<Rigidbody>();

            Character();
            Build.Add<RailShooterPointGathering>("PointGathering");

            Build.Ui("Spinner", hud).gameObject.AddComponent<RotatingUiElement>();
            var grower = Build.Ui("Grower", hud);
            grower.gameObject.AddComponent<LayoutElement>();
            // The two line breaks split the text into the three lines it describes.
            grower.gameObject.AddComponent<TextGrower>().txt = Build.Label("GrowerText", grower, "a text that\ngrows over\nthree lines");

            var styles = Build.Add<StyleSheet>("Styles");
            // Red normally and white when pressed, under the name "PrimaryText".
            styles.Declarations.Add(new StyleSheet.StyleSheetDeclaration { Name = "PrimaryText", ValueColor = new Color(0.8f, 0.1f, 0.1f, 1), ValuePressedColor = Color.white });
            Build.Label("Styled", hud, "styled text").gameObject.AddComponent<StyleSheetConsumer>().StyleName = StyleNames.PrimaryText;
        }

        /// <summary>A story character by the path, turning its head toward the camera.</summary>
        static void Character()
        {
            var character = Build.At<StoryCharacterBase>("Character", null, new Vector3(-4, 0, 6));
            character.Name = "Elf";
            // The head is placed 1.7 units above the character's base at (-4, 0, 6).
            character.HeadTransform = Build.At<Transform>("Head", character.transform, new Vector3(-4, 1.7f, 6));
            character.HeadForwardTransform = Build.At<Transform>("HeadForward", character.HeadTransform, new Vector3(-4, 1.7f, 7));
            // Each marker is one unit from the head: the forward one in +z and the right one in
            // +x, which are the head's forward and right directions.
            character.HeadRightTransform = Build.At<Transform>("HeadRight", character.HeadTransform, new Vector3(-3, 1.7f, 6));
            character.CharacterFront = Build.At<Transform>("Front", character.transform, new Vector3(-4, 1, 7));
            character.Head = Build.Add<MeshRenderer>("HeadModel", character.HeadTransform);
            character.Face = Build.Add<MeshRenderer>("Face", character.HeadTransform);
            // Only the head model is a skin renderer; the face gets no skin colour.
            character.SkinRenderers = new[] { character.Head };
            character.ClothesRenderers = new[] { Build.Add<MeshRenderer>("Body", character.transform) };
            character.SkinColor = new Color(1, 0.8f, 0.7f, 1);
            character.ClothesColor = Color.green;
        }
    }
}
