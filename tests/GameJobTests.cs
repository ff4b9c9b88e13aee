/*
 * Drives the example's programs through Harness command runners and checks the scene objects,
 * components and files they leave behind. The xmas tests share static state: LogoScreen.HasShown,
 * the settings-loaded flag reset by reflection, XmasGameOptions.Instance, Time.timeScale and
 * EngineHost's scene and quit flags, so each test sets what it relies on before it starts. Obj and
 * Get look objects up by name among the scene objects, take the last match and give null when
 * there is none. The shopping test runs a local list service on a free port, and the actions test
 * reads the log lines its program prints.
 */
using System;
using System.IO;
using System.Linq;
using BelveRio.Core;
using Example;
using Selnetor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Christmas shooter, the shopping list and the NPC actions, driven through the example's
    /// programs.
    /// </summary>
    public class GameJobTests
    {
        /// <summary>The xmas program as on a first start: settings not yet read this run.</summary>
        static CommandRunner Xmas(string folder = null, bool logoShown = true)
        {
            // X1 passes false so it can watch the logo sequence; the other tests start with the
            // logo counted as shown.
            LogoScreen.HasShown = logoShown;
            // The loaded flag is reset through reflection so that each start reads settings.dat
            // again; X2 depends on this to see values saved by an earlier run.
            typeof(XmasSettingsLoader).GetProperty("HasLoadedSettings").SetValue(null, false);
            return Harness.Start("xmas", folder);
        }

        /// <summary>The level with its opening text read through.</summary>
        static CommandRunner Level()
        {
            CommandRunner runner = Xmas();
            // Loads the level scene and taps Next three times, once for each of the three opening
            // text pages that X6 reads.
            runner.Run("scene 1", "frames 3", "tap Next", "tap Next", "tap Next");
            return runner;
        }

        static GameObject Obj(string name)
        {
            // SceneObjects(true) includes inactive objects, because hidden ones such as Boss and
            // End are found through it. LastOrDefault takes the last of several same-named matches
            // and gives null when there is none.
            return EngineHost.SceneObjects(true).Where(o => o.name == name).LastOrDefault();
        }

        static T Get<T>(string name) where T : Component
        {
            GameObject o = Obj(name);
            // A missing object gives null here rather than an exception, so tests can assert that
            // an object is gone.
            return o == null ? null : o.GetComponent<T>();
        }

        /// <summary>
        /// The hero is looked up again on each read, so the property follows any replacement of the
        /// object.
        /// </summary>
        static Hero Hero { get { return Get<Hero>("Hero"); } }

        [Fact]
        public void X1_StartMenu_LogoZoomsHoldsFadesThenMusic_SettingsExitStart()
        {
            CommandRunner runner = Xmas(logoShown: false);
            Transform logo = Obj("LogoImage").transform;
            AudioSource music = Get<AudioSource>("Music");

            // The frame counts trace the logo's phases: mid-zoom at 60, full size with its sound
            // at 130, half faded with music still off at 230, and gone with music on at 310.
            runner.Run("frames 60");
            Assert.InRange(logo.localScale.x, 0.4f, 0.75f);
            runner.Run("frames 70");
            Assert.Equal(1, logo.localScale.x, 3);
            Assert.True(Get<AudioSource>("LogoSound").isPlaying);
            Assert.Equal(1, logo.GetComponent<Image>().color.a, 3);
            runner.Run("frames 100");
            Assert.InRange(logo.GetComponent<Image>().color.a, 0.2f, 0.8f);
            Assert.False(music.isPlaying);
            runner.Run("frames 80");
            Assert.False(Obj("Logo").activeSelf);
            Assert.True(LogoScreen.HasShown);
            Assert.True(music.isPlaying);

            Assert.Contains("button Easy", runner.Run("tap Settings", "show"));
            string back = runner.Run("tap Back", "show");
            Assert.Contains("button Start", back);
            Assert.DoesNotContain("button Easy", back);
            // Exit asks for confirmation first, and Cancel closes the dialog without requesting a
            // quit.
            Assert.Contains("Are you sure you want to close the application?", runner.Run("tap Exit", "show"));
            Assert.DoesNotContain("button OK", runner.Run("tap Cancel", "show"));
            Assert.False(EngineHost.QuitRequested);
            runner.Run("tap Start", "frames 2");
            Assert.Equal("Level1", EngineHost.CurrentSceneName);

            // A fresh start confirms Exit with OK, which sets the quit request.
            Xmas().Run("tap Exit", "tap OK");
            Assert.True(EngineHost.QuitRequested);
        }

        [Fact]
        public void X2_Options_SavedAndReadNextStart_DifficultyRescalesHeroAndNpcs()
        {
            string folder = Harness.NewDataFolder();
            Xmas(folder).Run("tap Settings", "tap Hard", "tap Inverted", "tap Music1", "tap Sfx2", "tap Back");
            // The whole text is compared, so the order and format of the saved values are fixed.
            Assert.Equal("2 1 0.5 0.5 0.25 0.5", File.ReadAllText(Path.Combine(folder, "settings.dat")));

            // A new run starts from other values in memory, so only the file can bring these back.
            XmasGameOptions.Instance.Difficulty = 1;
            XmasGameOptions.Instance.MusicVolume = 1;
            XmasGameOptions.Instance.SFXVolume = 1;
            CommandRunner runner = Xmas(folder);
            Assert.Equal(2, XmasGameOptions.Instance.Difficulty);
            Assert.True(XmasGameOptions.Instance.InvertY);
            Assert.Equal(0.25f, XmasGameOptions.Instance.MusicVolume);
            Assert.Equal(0.5f, XmasGameOptions.Instance.SFXVolume);
            runner.Run("tap Settings");
            // The selected buttons read back from the file show yellow, and the buttons that are
            // not selected show black.
            Assert.Equal(Color.yellow, Get<Image>("Hard").color);
            Assert.Equal(Color.black, Get<Image>("Normal").color);
            Assert.Equal(Color.yellow, Get<Image>("Music1").color);
            Assert.Equal(Color.yellow, Get<Image>("Sfx2").color);

            // Hard: hero 100 x 0.6, regeneration 1 x 0.03, NPCs 50 x 1.5.
            runner.Run("tap Back", "tap Start", "frames 2", "tap Next", "tap Next", "tap Next");
            var health = Get<fpsShooterHealth>("HUD");
            var segway = Get<NpcCore>("Segway");
            Assert.Equal(60, Hero.MaxHealth, 3);
            Assert.Equal(60, Hero.Health, 3);
            Assert.Equal(0.03f, health.RegenHealthRate, 4);
            Assert.Equal(75, segway.MaxHealth, 3);

            // Easy from the pause menu: the shares of health stay, the maxima change.
            Hero.Health = 30;
            runner.Run("tap Pause", "frames 1", "tap Settings", "tap Easy", "tap Back");
            Assert.Equal(180, Hero.MaxHealth, 3);
            Assert.Equal(90, Hero.Health, 1);
            Assert.Equal(20, health.RegenHealthRate, 3);
            Assert.Equal(30, segway.MaxHealth, 3);
            // Changing the difficulty in the game rewrites the settings file at once, so the
            // change outlasts the run.
            Assert.StartsWith("0 1", File.ReadAllText(Path.Combine(folder, "settings.dat")));
        }

        [Fact]
        public void X3_Pause_ResumeSettingsAndExitToMenu()
        {
            CommandRunner runner = Level();
            Assert.Equal(1, Time.timeScale);
            Assert.Contains("text PauseTitle: \"paused\"", runner.Run("tap Pause", "frames 1", "show"));
            // Pausing stops game time by setting the time scale to 0, and marks the level context
            // as paused.
            Assert.Equal(0, Time.timeScale);
            Assert.True(LevelContext.Current.IsPaused);
            Assert.DoesNotContain("paused", runner.Run("tap Resume", "show"));
            Assert.Equal(1, Time.timeScale);

            runner.Run("tap Pause", "frames 1");
            string options = runner.Run("tap Settings", "show");
            Assert.Contains("button Hard", options);
            // The options page replaces the pause panel, and Back brings the panel back with the
            // game still stopped.
            Assert.DoesNotContain("paused", options);
            Assert.Contains("paused", runner.Run("tap Back", "show"));
            Assert.Equal(0, Time.timeScale);

            Assert.Contains("leave the game and go to the start screen", runner.Run("tap Exit", "show"));
            runner.Run("tap Cancel", "frames 1");
            Assert.Equal("Level1", EngineHost.CurrentSceneName);
            runner.Run("tap Exit", "tap OK", "frames 1");
            Assert.Equal("StartMenu", EngineHost.CurrentSceneName);
            // Leaving for the start menu sets the time scale back to 1.
            Assert.Equal(1, Time.timeScale);
            Assert.Contains("button Start", runner.Run("show"));
        }

        [Fact]
        public void X4_Fight_PickupArmsHero_ShotsHurtAndKill_HeroHurtSplattersRegenerates()
        {
            CommandRunner runner = Level();
            Transform pickup = Obj("GunPickup").transform;
            // The pickup starts above height 9 and has come down to height 1 within 80 frames; the
            // hero starts with FlameGun shown and Gun hidden.
            Assert.True(pickup.position.y > 9);
            Assert.True(Obj("FlameGun").activeSelf);
            Assert.False(Obj("Gun").activeSelf);
            runner.Run("frames 80");
            Assert.Equal(1, pickup.position.y, 3);

            // The default gun: a segway shot down leaves its wreck at once.
            var segway = Get<NpcCore>("Segway");
            // The segway is placed in the line of fire, and one tap fires once: its health drops
            // to 25 and the muzzle flash shows.
            runner.Run("move Segway 0 1 8", "tap Screen");
            Assert.True(Obj("Flash").activeSelf);
            Assert.Equal(25, segway.Health, 3);
            Assert.Equal(NpcHurtType.GunShot, segway.LastHurtInfo.HurtType);
            runner.Run("tap Screen", "frames 7");
            // The second shot destroys it; Unity's overloaded equality makes a destroyed object
            // compare equal to null.
            Assert.True(segway == null);
            Assert.Equal(new Vector3(0, 1, 8), Obj("SegwayWreck(Clone)").transform.position);
            Assert.False(Obj("Flash").activeSelf);

            // The pickup arms the hero with its gun and drops again.
            runner.Run("move Hero 3 1 5");
            // Touching the pickup sets the hero's gun to the Fire hurt type and sends the pickup
            // back up.
            Assert.Equal(NpcHurtType.Fire, Hero.Gun);
            Assert.True(pickup.position.y > 9);

            // The snowmobile throws its rider, who flips, and its wreck flies up.
            runner.Run("move Hero 0 1 0", "move Snowmobile 0 1 8", "tap Screen", "tap Screen", "frames 2");
            Assert.Null(Obj("Snowmobile"));
            // The rider appears three units above where the snowmobile stood, moving from (0, 1,
            // 8) to (0, 4, 8).
            Assert.Equal(new Vector3(0, 4, 8), Obj("ElfRider(Clone)").transform.position);
            Assert.True(Get<FlipOnSpawn>("ElfRider(Clone)").IsFlipping);
            Assert.True(Get<Rigidbody>("SnowmobileWreck(Clone)").velocity.y >= 30);
            Assert.NotNull(Obj("SnowmobileExplosion(Clone)"));
            runner.Run("frames 40");
            Assert.False(Get<FlipOnSpawn>("ElfRider(Clone)").IsFlipping);
            // The flyer fell to the ground and burst.
            Assert.Null(Obj("Flyer"));
            Assert.NotNull(Obj("FlyerExplosion(Clone)"));

            // An elf runs at the hero and strikes while its attack object shows.
            runner.Run("frames 40");
            // The elf clone has spawned within the 40 frames and moves toward the hero, so its z
            // falls.
            var elf = Get<NpcCore>("Elf(Clone)");
            Vector3 spawned = elf.transform.position;
            runner.Run("frames 10");
            Assert.True(elf.transform.position.z < spawned.z);
            runner.Run("move Elf(Clone) 0 1 1.2", "frames 2");
            Assert.True(elf.CloseCombatAttackObject.gameObject.activeSelf);
            // After the first strike health is 90, compared to whole units.
            Assert.Equal(90, Hero.Health, 0);
            runner.Run("frames 100");
            float hurt = Hero.Health;
            // After 100 more frames, repeated strikes have left health between 50 and 70. That is
            // low enough to show the light splatter but not the heavy one.
            Assert.InRange(hurt, 50, 70);
            Assert.True(Get<Image>("Splatter").color.a > 0.05f);
            Assert.Equal(0, Get<Image>("HeavySplatter").color.a, 3);

            // A burnt elf plays its death before it goes, its attack over; the hero then regenerates.
            Assert.True(elf.CloseCombatAttackObject.gameObject.activeSelf);
            runner.Run("tap Screen", "tap Screen");
            Assert.True(elf.IsDead);
            Assert.False(elf.CloseCombatAttackObject.gameObject.activeSelf);
            Assert.Equal("Die", elf.AnimationManager.CurrentAnimation);
            Assert.Equal(NpcHurtType.Fire, elf.LastHurtInfo.HurtType);
            runner.Run("frames 62");
            Assert.True(elf == null);
            // In the 62 frames after the kill, health has regenerated by about 2.
            Assert.InRange(Hero.Health, hurt + 1.9f, hurt + 2.2f);

            // The power-up heals the hero fully and goes.
            runner.Run("move Hero -3 1 5");
            Assert.Equal(Hero.MaxHealth, Hero.Health);
            Assert.False(Obj("PowerUp").activeSelf);

            // One heavy blow from full health to below the splatter's range shows it in full.
            Hero.Health = 20;
            runner.Run("frames 1");
            // At 20 health the splatter is fully red.
            Assert.Equal(Color.red, Get<Image>("Splatter").color);
        }

        [Fact]
        public void X5_Crowd_PlacedFacingFocus_OneHurtWakesAllWhoRunWithNoises()
        {
            CommandRunner runner = Level();
            var members = Obj("Crowd").GetComponentsInChildren<HystericalPathTargetResolver>(true);
            // Three crowd members stand at x = -4, 0 and 4.
            Assert.Equal(new[] { -4f, 0f, 4f }, members.Select(m => m.transform.position.x).OrderBy(x => x));
            Assert.False(Obj("Spot1").activeSelf);
            Vector3 focus = new Vector3(0, 1, 0);
            foreach (HystericalPathTargetResolver m in members)
            {
                // Each member faces the focus point within 0.01, starts suspended and plays its
                // idle sound.
                Assert.True(Vector3.Distance(m.transform.forward, (focus - m.transform.position).normalized) < 0.01f);
                Assert.True(m.GetComponent<NpcCore>().IsSuspended);
                Assert.True(m.IdleSound.isPlaying);
            }
            Vector3[] before = members.Select(m => m.transform.position).ToArray();
            runner.Run("frames 30");
            // While suspended, no member moves during 30 frames.
            Assert.Equal(before, members.Select(m => m.transform.position));

            // The shot hits the middle one at (0, 1, 30).
            runner.Run("tap Screen");
            // Only one member is flagged as hurt, yet all three have activated.
            HystericalPathTargetResolver shot = members.Single(m => m.HurtHysterical);
            Assert.Equal(0, shot.transform.position.x);
            Assert.All(members, m => Assert.True(m.HasActivated));
            runner.Run("frames 50");
            foreach (HystericalPathTargetResolver m in members)
            {
                NpcCore npc = m.GetComponent<NpcCore>();
                Assert.False(npc.IsSuspended);
                Assert.False(m.IdleSound.isPlaying);
                Assert.False(m.DisableStuff.gameObject.activeSelf);
                // The shot member plays no animation (null), while the others walk.
                Assert.Equal(m == shot ? null : "Walking", npc.AnimationManager.CurrentAnimation);
            }
            Assert.Equal(3, EngineHost.SceneObjects(false).Count(o => o.name == "Panic(Clone)"));
            Assert.Contains(members, m => m.RunningSoundContainer.GetComponentsInChildren<AudioSource>().Any(a => a.isPlaying));
            runner.Run("frames 30");
            var runPoints = Obj("RunPoints").GetComponentsInChildren<xmasCrowdRunPoint>().Select(p => p.transform.position).ToList();
            // After 30 more frames, each member has the third run point among its destinations, is
            // heading for a run point, has moved from its start and runs at speed 3.
            Assert.All(members, m => Assert.Contains(runPoints[2], m.Destinations));
            for (int i = 0; i < members.Length; i++)
            {
                Assert.Contains(members[i].Destinations.CurrentValue, runPoints);
                Assert.True(Vector3.Distance(members[i].transform.position, before[i]) > 0.1f);
                Assert.Equal(3, members[i].GetComponent<NpcCore>().MovementManager.Velocity.magnitude, 2);
            }
        }

        [Fact]
        public void X6_BossAndEnding_TextPausesSantaBecomesKrampusPillarLeadsToCredits()
        {
            CommandRunner runner = Xmas();
            runner.Run("scene 1", "frames 30");
            // After 30 frames the opening text holds the game at time scale 0 until the third
            // Next.
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("Krampus has taken Santa's workshop.", runner.Run("show"));
            Assert.Contains("Shoot the elves", runner.Run("tap Next", "show"));
            Assert.Contains("Santa is waiting at the end.", runner.Run("tap Next", "show"));
            Assert.DoesNotContain("StoryLine", runner.Run("tap Next", "show"));
            Assert.Equal(1, Time.timeScale);

            // At frame 325 the boss is still hidden; by frame 331 it shows, and Santa has spawned
            // at (-10, 1, 30).
            runner.Run("frames 295");
            Assert.Null(Obj("Santa(Clone)"));
            Assert.False(Obj("Boss").activeSelf);
            runner.Run("frames 6");
            Assert.True(Obj("Boss").activeSelf);
            Assert.Equal(new Vector3(-10, 1, 30), Obj("Santa(Clone)").transform.position);

            // Santa's death: he shrinks laughing while Krampus grows in his place and the light turns.
            runner.Run("move Santa(Clone) 0 1 8", "tap Screen", "tap Screen", "tap Screen", "tap Screen", "frames 75");
            Assert.Equal(Vector3.zero, Obj("Santa(Clone)").transform.localScale);
            Transform krampus = Obj("Krampus(Clone)").transform;
            Assert.InRange(krampus.localScale.x, 0.9f, 1.1f);
            Assert.InRange(Get<Light>("KrampusLight").intensity, 1.5f, 2.5f);
            Assert.InRange(Get<Light>("Sun").intensity, 0.02f, 0.15f);
            Assert.False(Obj("End").activeSelf);
            runner.Run("frames 80");
            // After 80 more frames the change is done: Krampus is at scale 2, the clones are gone,
            // the lights are at their final values and End shows.
            Assert.Equal(new Vector3(2, 2, 2), krampus.localScale);
            Assert.Null(Obj("Santa(Clone)"));
            Assert.Null(Obj("SantaLaughing(Clone)"));
            Assert.Equal(3.84f, Get<Light>("KrampusLight").intensity, 3);
            Assert.Equal(0, Get<Light>("Sun").intensity, 3);
            Assert.True(Obj("End").activeSelf);
            Assert.Equal("Level1", EngineHost.CurrentSceneName);

            // Away from the elves, Krampus falls: the pillar rises and the hero can no longer be hurt.
            runner.Run("move Hero 0 1 -30", "move Krampus(Clone) 0 1 -22");
            // Six shots take Krampus down.
            for (int i = 0; i < 6; i++)
                runner.Run("tap Screen");
            Assert.True(Hero.Invincible);
            Assert.True(Get<AudioSource>("EndingMusic").isPlaying);
            Assert.False(Get<AudioSource>("LevelTrack").isPlaying);
            // The pillar is still rising during these 200 frames, and the end text has not shown
            // yet.
            runner.Run("move Hero 0 1 50", "frames 200");
            Assert.False(Obj("TheEnd").activeSelf);
            Assert.InRange(Obj("Pillar").transform.position.y, -7f, -3f);
            Assert.InRange(Get<Light>("EndingLight1").intensity, 3f, 5f);
            // Once the pillar stands at (0, 2, 50) and the hero has moved away and back, TheEnd
            // shows. The fade is about half done 75 frames on, and 80 frames later the credits
            // scene is loaded.
            runner.Run("frames 200", "move Hero 0 1 0", "move Hero 0 1 50", "frames 75");
            Assert.True(Vector3.Distance(new Vector3(0, 2, 50), Obj("Pillar").transform.position) < 0.1f);
            Assert.True(Obj("TheEnd").activeSelf);
            Assert.InRange(Get<Image>("Fade").color.a, 0.4f, 0.6f);
            runner.Run("frames 80");
            Assert.Equal("Credits", EngineHost.CurrentSceneName);
        }

        [Fact]
        public void X7_LevelProps_MoveSpawnTintAndSave()
        {
            CommandRunner runner = Level();
            Transform rotator = Obj("Rotator").transform, spinner = Obj("Spinner").transform;
            Transform lamp = Obj("Lamp").transform, hook = Obj("Hook1").transform, missile = Obj("Missile").transform;
            Quaternion hooked = hook.localRotation;
            Vector3 facing = rotator.forward;
            Transform head = Obj("Head").transform;
            float look = head.localEulerAngles.y;
            float spun = spinner.localEulerAngles.z, lampAngle = lamp.localEulerAngles.x;
            runner.Run("frames 30");
            // In 30 frames the rotator turns a quarter turn about the vertical axis: a forward of
            // (x, 0, z) becomes (z, 0, -x), for example (0, 0, 1) becomes (1, 0, 0).
            Assert.True(Vector3.Distance(new Vector3(facing.z, 0, -facing.x), rotator.forward) < 0.02f);
            // The spinner loses 60 degrees of z angle in 30 frames; adding 360 before the modulo
            // keeps the result in 0-360, so 30 becomes 330.
            Assert.Equal((spun - 60 + 360) % 360, spinner.localEulerAngles.z, 1);
            Assert.NotEqual(lampAngle, lamp.localEulerAngles.x);
            float swing = Get<SwingingLamp>("Lamp").MaxSwing;
            float tilt = lamp.localEulerAngles.x;
            // Euler angles come back in 0-360, so angles above 180 are shifted by -360 before the
            // swing limit is checked; for example, 350 counts as -10.
            Assert.True(Mathf.Abs(tilt > 180 ? tilt - 360 : tilt) <= swing + 0.01f);
            Assert.NotEqual(hooked, hook.localRotation);

            // The map marker pulses on while the game is paused.
            Transform sphere = Obj("InnerSphere").transform;
            runner.Run("tap Pause");
            float pulse = sphere.localScale.x;
            runner.Run("frames 10");
            Assert.Equal(0, Time.timeScale);
            // The marker's scale grows by 1 over 10 frames even while the time scale is 0.
            Assert.Equal(pulse + 1, sphere.localScale.x, 2);
            runner.Run("tap Pause");

            // The walnut leaves the mountain top straight up; the missile sinks as it closes in.
            Assert.Null(Obj("Walnut(Clone)"));
            // The walnut appears within 130 frames, moving straight up at 5.
            Assert.Contains("velocity = (0, 5, 0)", runner.Run("frames 130", "dump Walnut(Clone)"));
            Assert.Equal(30, Obj("Walnut(Clone)").transform.position.x, 3);
            Assert.InRange(Obj("Walnut(Clone)").transform.position.y, 10.1f, 14);
            float distance = Vector3.Distance(missile.position, Hero.transform.position);
            Assert.True(distance < 70);
            // Within 70 units of the hero, the missile's height is 5 - 9 x (1 - d / 70): at d = 35
            // that is 0.5, and at d = 0 it would be -4.
            Assert.Equal(5 - 9 * (1 - distance / 70), missile.position.y, 1);

            // The text grows to its lines; colours come from the style sheet and the character.
            Assert.Contains("sizeDelta = (100.0, 48.0)", runner.Run("dump Grower"));
            // The layout's preferred height matches the 48 of the size.
            Assert.Equal(48, Get<LayoutElement>("Grower").preferredHeight);
            Get<TextGrower>("Grower").Padding = new Vector2(10, 2);
            // The 10 by 2 padding is added to the size within 3 frames, taking it from 100 x 48 to
            // 110 x 50.
            Assert.Contains("sizeDelta = (110.0, 50.0)", runner.Run("frames 3", "dump Grower"));
            Assert.Equal(new Color(0.8f, 0.1f, 0.1f, 1), Get<Text>("Styled").color);
            Assert.Equal(new Color(1, 0.8f, 0.7f, 1), Get<MeshRenderer>("HeadModel").material.color);
            Assert.Equal(Color.green, Get<MeshRenderer>("Body").material.color);
            // The head turns toward the camera, which stands behind it to the right (yaw 146), as far
            // as its limit of 70.
            Assert.InRange(head.localEulerAngles.y, look + 10, 147);
            // With the camera in front of it, the head comes round to face it.
            runner.Run("move Hero -4 1 16", "frames 450");
            // After 450 frames with the hero in front, the yaw is within 10 degrees of 0 on either
            // side of the 0/360 wrap.
            Assert.True(head.localEulerAngles.y < 10 || head.localEulerAngles.y > 350, "yaw " + head.localEulerAngles.y);

            // Key I saves the hero's point to the gathering file.
            string file = RailShooterPointGathering.FilePath;
            // The gathering file is deleted in finally, so a failed assert does not leave a saved
            // point behind for later runs.
            try
            {
                runner.Run("move Hero 2 1 3", "key I");
                Assert.Single(Get<RailShooterPointGathering>("PointGathering").Points);
                Assert.Contains("<x>2</x>", File.ReadAllText(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>Real-time frames until the condition holds (downloads run in the background).</summary>
        static void WaitFor(CommandRunner runner, Func<bool> done)
        {
            // Polls up to 100 times with 0.1 s waits, about 10 seconds in all, then checks once
            // more so that a timeout fails the test.
            for (int i = 0; i < 100 && !done(); i++)
                runner.Run("wait 0.1");
            Assert.True(done());
        }

        [Fact]
        public void S1_ShoppingList_DownloadTickKeepAcrossRunsAndReload()
        {
            // Binding to port 0 lets the system choose a free port; the port is read and the
            // listener released so the list service can take it.
            var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string lists = Harness.NewDataFolder(), data = Harness.NewDataFolder();
            Directory.CreateDirectory(lists);
            File.WriteAllText(Path.Combine(lists, "16630.txt"), "milk\nbread\neggs\n");
            // The variable's value maps the list's host name to the local port the service is
            // about to start on.
            Environment.SetEnvironmentVariable("WWW_HOST_MAP", "list.shoppinglist.example=localhost:" + port);
            ShoppingListServer.ShoppingListService.Start(port, lists);
            try
            {
                // Nothing saved yet: the list downloads at once.
                CommandRunner runner = Harness.Start("shopping", data);
                WaitFor(runner, () => runner.Run("show").Contains("\"eggs\""));
                // Tapping a row ticks it, and the row's label gains "(ticked)".
                Assert.Contains("button Row(Clone): \"bread (ticked)\"", runner.Run("tap bread", "show"));

                // The next run shows the saved list with its tick, with no service to ask.
                ShoppingListServer.ShoppingListService.Stop();
                string saved = Harness.Start("shopping", data).Run("frames 30", "show");
                Assert.Contains("\"bread (ticked)\"", saved);
                Assert.Contains("\"milk\"", saved);
                Assert.DoesNotContain("loading from web", saved);

                // "load" downloads the list anew, which clears the ticks.
                ShoppingListServer.ShoppingListService.Start(port, lists);
                File.WriteAllText(Path.Combine(lists, "16630.txt"), "tea\nbread\n");
                runner = Harness.Start("shopping", data);
                // The menu is opened and given 70 frames before load is tapped.
                runner.Run("tap Menu", "frames 70", "tap load");
                WaitFor(runner, () => runner.Run("show").Contains("\"tea\""));
                string loaded = runner.Run("frames 70", "show");
                Assert.Contains("button Row(Clone): \"bread\"", loaded);
                Assert.DoesNotContain("milk", loaded);
                Assert.DoesNotContain("button load", loaded);
                // The saved list file under the data folder now holds the downloaded names as XML.
                Assert.Contains("<Name>tea</Name>", File.ReadAllText(Path.Combine(data, "lists", "16630")));
            }
            finally
            {
                // The service is stopped and the variable cleared in finally so that neither
                // carries over into later tests.
                ShoppingListServer.ShoppingListService.Stop();
                Environment.SetEnvironmentVariable("WWW_HOST_MAP", null);
            }
        }

        [Fact]
        public void L1_Actions_StartTimeOutAndEndWithEvents()
        {
            string log = Harness.Start("actions").Run("frames 200", "show");
            // Only lines starting with "log: " count, and that prefix is cut off.
            var lines = log.Split('\n').Where(l => l.StartsWith("log: ")).Select(l => l.Substring(5)).ToList();
            // A line reads "<seconds> s: <what>; <distance> from target".
            Func<string, int, float> number = (what, word) => float.Parse(lines.Single(l => l.Contains(": " + what + ";"))
                .Split(' ', ';').Where(w => w.Length > 0).ElementAt(word), System.Globalization.CultureInfo.InvariantCulture);
            // number splits the one line that names the event at spaces and semicolons, drops
            // empty words and parses word index word with invariant culture; at takes word 0, the
            // seconds.
            Func<string, float> at = what => number(what, 0);
            // The distance comes after the seconds, "s:" and the event's words. For "0.0 s:
            // ChaseAction starts; 10.0 from target" the words are 0.0, s:, ChaseAction, starts,
            // 10.0, so the index is 2 + 2 = 4.
            Func<string, float> from = what => number(what, what.Split(' ').Length + 2);
            string[] order =
            {
                "ChaseAction starts", "ChaseAction times out", "AnimationDelayAction starts", "animation Wave",
                "AnimationDelayAction ends", "CloseCombatAction starts", "attack object shown",
                "CloseCombatAction ends", "attack object hidden", "DieAction starts", "DieAction ends"
            };
            // Each line's text between ": " and ";" is the event, and the events must come in
            // exactly this order.
            Assert.Equal(order, lines.Select(l => l.Split(new[] { ": ", ";" }, StringSplitOptions.None)[1]));

            // The chase closes in at 2 units a second for 3 seconds, then the NPC stands.
            Assert.Equal(10, from("ChaseAction starts"), 2);
            Assert.Equal(3, at("ChaseAction times out"), 1);
            // At the timeout, 10 - 2 x 3 = 4 units remain, and DieAction ends at that same
            // distance.
            Assert.Equal(10 - 2 * at("ChaseAction times out"), from("ChaseAction times out"), 1);
            Assert.Equal(from("ChaseAction times out"), from("DieAction ends"), 2);
            // To one decimal, the wave delay lasts 1 s, the attack 0.5 s and the death 1.5 s.
            Assert.Equal(1, at("AnimationDelayAction ends") - at("AnimationDelayAction starts"), 1);
            Assert.Equal(0.5f, at("CloseCombatAction ends") - at("CloseCombatAction starts"), 1);
            Assert.Equal(1.5f, at("DieAction ends") - at("DieAction starts"), 1);
            // The attack object is hidden again once the actions end.
            Assert.False(Obj("AttackObject").activeSelf);
        }
    }
}
