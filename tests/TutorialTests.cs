/*
 * Checks the tutorial as a whole: what a new player finds locked, and what finishing the tutorial
 * unlocks, sends and saves. It also covers the full shipped sequence, Wait timing, steps that
 * apply at once, the camera flight, the statistics sender, and the one-line messages printed for
 * wrong commands. It keeps its own copy of the 100-second LongWait.
 */
using System.Linq;
using DRARITEC.Cubes.UI;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using Statistics;
using Xunit;

namespace Tests
{
    public class TutorialTests : SceneTest
    {
        private const string LongWait = "{Type:'Wait',Time:100}";

        [Fact]
        public void NewPlayerIsLockedAndTheFirstStepStarts()
        {
            // The first step waits a second that the test never lets pass, so step 1 never starts
            // and the tutorial's locks are all still on.
            var game = Play("{Type:'Wait',Time:1}", "{Type:'BlockPanel'}");
            Assert.True(game.Panel.IsCategoryPanelLocked);
            Assert.False(game.CameraGroup.IsScalingEnabled || game.CameraGroup.IsMovingEnabled || game.CameraGroup.IsRotatingEnabled);
            Assert.True(game.Joystick.IsBlocked && game.Joystick.IsInTutorial);
            Assert.False(game.Dreams.IsEnabled);
            Assert.False(game.GroundBorder.ExtentionMarker.gameObject.activeSelf);
            Assert.Contains("Steps count 2\n\t Start step 0:Wait", Log);
            Assert.DoesNotContain("1:BlockPanel", Log);
        }

        [Fact]
        public void FinishingUnlocksSendsAndSavesAndASecondRunSkipsTheTutorial()
        {
            // Both steps end within the 0.2 seconds waited, which completes the tutorial, and the
            // first step's statData becomes the key of its tutorial event.
            var game = Play("{Type:'BlockPanel',BlockPanel:true,statData:'first'}", "{Type:'Wait',Time:0.2}");
            Do("wait 0.2");
            Assert.True(game.Tutorial.IsTutorialComplete);
            Assert.False(game.Panel.IsLocked || game.Panel.IsCategoryPanelLocked || game.Joystick.IsBlocked);
            Assert.True(game.CameraGroup.IsScalingEnabled && game.CameraGroup.IsMovingEnabled && game.CameraGroup.IsRotatingEnabled && game.Dreams.IsEnabled);
            Assert.Contains("[Facebook] Tutorial {\"first\":\"1\"}", Log);
            Assert.DoesNotContain("Tutorial {\"none\"", Log);
            Assert.Contains("[Facebook] Tutorial {\"complete\":\"1\"}\n[AppMetrica] Tutorial {\"complete\":\"1\"}", Log);
            // A fresh PlayerProgress reads the saved completion flag.
            Assert.True(new PlayerProgress().IsTutorialComplete());

            Clear();
            // A restart on the same steps file plays no step and leaves everything unlocked.
            game = Restart();
            Assert.DoesNotContain("Start step", Log);
            Assert.False(game.Panel.IsCategoryPanelLocked || game.Joystick.IsBlocked || !game.Dreams.IsEnabled);
        }

        [Fact]
        public void TheShippedTutorialPlaysToTheEnd()
        {
            // Restart without Play passes a null steps path, since only Play sets _steps, and the
            // test expects the shipped tutorial with 22 distinct step types.
            Restart();
            Assert.Equal(22, Game.Container.Resolve<TutorialStepsContainer>().Steps.Select(s => s.Type).Distinct().Count());
            Do("wait 1", "drag TER001_GRASS 2 2", "move 0 0", "tap 0 1 0", "move 1 0", "tap 1 1 0", "move 2 0", "tap 2 1 0", "tap Ufo",
                "drag CUB_WATER 1 1", "move 0 2", "tap ReceiptWindow", "drag CUB_WATER 0 4", "drag CUB_WATER 3 1", "wait 1", "hold 4 2 4", "tap RecycleBin",
                "drag CUB_WATER 1 3", "tap Marker", "drag CUB_WATER 2 3", "tap Marker", "pinch 2", "stick 0.5 0", "tap Joystick", "tap SubscriptionWindow");
            Assert.Equal(22, Log.Split("Complete step").Length - 1);
            Assert.Contains("[AppMetrica] Tutorial {\"complete\":\"1\"}", Log);
        }

        [Fact]
        public void WaitCompletesAfterItsTimeNotBefore()
        {
            Play("{Type:'Wait',Time:1}", LongWait);
            // 0.9 seconds leaves the one-second Wait open, and the next 0.1 completes it.
            Do("wait 0.9");
            Assert.DoesNotContain("Complete step 0", Log);
            Do("wait 0.1");
            Assert.Contains("Complete step 0:Wait", Log);
        }

        [Fact]
        public void PanelUnlockAndCameraStepsApplyAtOnce()
        {
            // None of these five steps waits for input, so they all complete on start and step 5
            // is already running.
            var game = Play("{Type:'BlockPanel',BlockPanel:true,BlockPanelCategory:true}", "{Type:'UnlockElements',UnlockElements:['CUB_WATER'],UnlockСategories:['Cubes']}",
                "{Type:'ScrollToPanel',PanelType:'Cubes'}", "{Type:'EnableCameraMove',EnableCameraMove:true}", "{Type:'AllowTutorialExtention',AllowTutorialExtention:true}", LongWait);
            Assert.True(game.Panel.IsLocked && game.Panel.IsCategoryPanelLocked);
            Assert.True(game.PlayerProgress.IsObjectAvailable("CUB_WATER") && game.PlayerProgress.IsCategoryAvailable(ElementTypes.Cubes));
            Assert.False(game.Panel.IsCategoryLocked(ElementTypes.Cubes));
            Assert.Contains("CUB_WATER,", Screen());
            Assert.Equal(ElementTypes.Cubes, game.Panel.CurrentCategory.Value);
            Assert.True(game.CameraGroup.IsMovingEnabled && !game.CameraGroup.IsScalingEnabled);
            // Camera moving is on while scaling stays off, so the pan shifts the view.
            Do("pan 1 -0.5");
            Assert.Contains("over (3, 1.5), scaling off, turning off, moving on", Screen());
            Assert.True(game.GroundBorder.ExtentionMarker.gameObject.activeSelf && game.Tutorial.IsTutorialExtentionStep);
            Assert.Contains("Start step 5:Wait", Log);
        }

        [Fact]
        public void CameraMoveCompletesWhenTheCameraArrives()
        {
            var game = Play("{Type:'CameraMove',CameraMovePoint:{x:4,y:0,z:4}}", LongWait);
            // The screen command prints the description into the log, which is why the flight
            // state is looked for there.
            Do("screen");
            Assert.Contains("flying", Log);
            Assert.Contains("input: Blocked", Log);
            Assert.DoesNotContain("Complete step 0", Log);
            Do("wait 1");
            Assert.Contains("Complete step 0:CameraMove", Log);
            Assert.Contains("over (4, 4), scaling", Screen());
        }

        [Fact]
        public void SenderNestsParametersForEverySender()
        {
            Play(LongWait);
            // One key gets the value 1, while a longer list nests each key inside the one before
            // it, with the last argument as the value.
            StatisticsSender.SendEvent("Tile", "used_earth");
            StatisticsSender.SendEvent("Offer", "tutorial", "offer_solo1", "show");
            Assert.Contains("[Facebook] Tile {\"used_earth\":\"1\"}\n[AppMetrica] Tile {\"used_earth\":\"1\"}", Log);
            Assert.Contains("[Facebook] Offer {\"tutorial\":{\"offer_solo1\":\"show\"}}\n[AppMetrica] Offer {\"tutorial\":{\"offer_solo1\":\"show\"}}", Log);
        }

        [Fact]
        public void WrongInputPrintsOneLineAndChangesNothing()
        {
            Play("{Type:'Wait',Time:0.1}", LongWait);
            var before = Screen();
            // Clears the log so that only the four error lines remain; \r is dropped so the
            // comparison also holds with Windows line endings.
            Clear();
            Do("jump 1", "tap Nowhere", "tab Nothing", "wait x");
            Assert.Equal("Unknown command: jump 1\nNo button Nowhere\nNo category Nothing\nNot a number in: wait x\n", Log.Replace("\r", ""));
            Assert.Equal(before, Screen());
        }
    }
}
