/*
 * Plays single tutorial steps about taps, windows, camera gestures, the joystick and store offers,
 * and checks the statistics events that they and a few direct calls send. Each test starts the
 * scene with Play and types commands with Do. It then reads the scene description from Screen and
 * the captured console from Log, where steps print numbered Start and Complete lines. Unlock and
 * LongWait come from DragTests through the static import, so Unlock fills step indices 0 and 1.
 */
using System.Linq;
using DRARITEC.Cubes.Config;
using DRARITEC.Save;
using Statistics;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Tests.DragTests;

namespace Tests
{
    public class ClickTests : SceneTest
    {
        /// <summary>
        /// A ShowRecipeWindow step naming two ingredients and their result, which the window is
        /// expected to list as CUB_EARTH + CUB_WATER = CUB_MUD.
        /// </summary>
        private const string Recipe = "{Type:'ShowRecipeWindow',FirstObjectId:'CUB_EARTH',SecontObjectId:'CUB_WATER',ResultObjectId:'CUB_MUD'}";

        /// <summary>
        /// Splitting on the text yields one more piece than there are matches, so a log holding it
        /// twice splits into 3 pieces and gives 2.
        /// </summary>
        private int Count(string text) => Log.Split(text).Length - 1;

        [Fact]
        public void WaitForClickCompletesOnceOnEachLocator()
        {
            // With the two Unlock steps first, the WaitForClick steps sit at 2, 4, 5, 7 and 9, the
            // recipe at 3, WaitForDrag at 8 and the closing Wait at 10.
            Play(Unlock, "{Type:'WaitForClick',ProxyObjectId:'DreamMap'}", Recipe, "{Type:'WaitForClick',ProxyObjectId:'ReceiptWindow'}", "{Type:'WaitForClick',ProxyObjectId:'Nothing'}",
                "{Type:'AllowTutorialExtention',AllowTutorialExtention:true}", "{Type:'WaitForClick',ProxyObjectId:'ExtentionMarker'}", "{Type:'WaitForDrag'}", "{Type:'WaitForClick',ProxyObjectId:'Marker'}", LongWait);
            Assert.Contains("hint: tap (120, 1800), no hand", Screen());
            // A repeated tap on a locator must not complete a second step; the 10 completions
            // counted at the end check this for every locator.
            Do("tap DreamMap", "tap DreamMap");
            Assert.Contains("hint: tap (540, 1460), no hand", Screen());
            Do("tap ReceiptWindow");
            // A locator id that does not exist logs an error and still completes its step.
            Assert.Contains("Error: Tutorial Locator with id Nothing not found\n\t Complete step 5:WaitForClick", Log);
            Assert.Contains("hint: tap (840, 960), no hand", Screen());
            // WaitForDrag (step 8) completes on this drag, and the hint of step 9 then follows the
            // marker it leaves.
            Do("tap ExtentionMarker", "tap ExtentionMarker", "drag CUB_WATER 1 1");
            Assert.Contains("hint: tap (440, 860) column 1 1, no hand", Screen());
            Do("move 2 2");
            Assert.Contains("hint: tap (540, 960) column 2 2, no hand", Screen());
            Do("tap Marker");
            // The cube lands one level above the ground at the marker's last column, 2 2.
            Assert.Equal("CUB_WATER", Game.Cells[new DRARITEC.Cubes.Cells.IntVector3(2, 1, 2)].CellObject.Data.PrefabName);
            Assert.Equal(1, Count("Start step 10:Wait"));
            Assert.Equal(10, Count("Complete step"));
        }

        [Fact]
        public void ShowBubleCompletesAndACubeFulfilsTheDreamLater()
        {
            Play(Unlock, "{Type:'ShowBuble'}", LongWait);
            Assert.Contains("windows: BubleWindow", Screen());
            Assert.Contains("Complete step 2:ShowBuble", Log);
            Do("drag CUB_WATER 1 1", "tap Marker");
            Assert.Contains("Dream fulfilled: CUB_WATER", Log);
            Assert.Equal(1, Count("Start step 3"));
        }

        [Fact]
        public void ShowRecipeWindowShowsTheRecipe()
        {
            Play(Recipe, LongWait);
            Assert.Contains("ReceiptWindow: CUB_EARTH + CUB_WATER = CUB_MUD", Screen());
        }

        [Fact]
        public void ScaleCameraCompletesWhenTheGestureEndsTheConfiguredWay()
        {
            var game = Play("{Type:'ScaleCamera',CameraScaleWithTouches:true,CameraPositiveMove:true}", "{Type:'ScaleCamera'}", LongWait);
            Assert.Contains("hint: swipe (405, 960) column 1 2 -> (135, 960), mirrored | hint: swipe (675, 960) column 3 2 -> (945, 960)", Screen());
            Do("pinch -1");
            // Completion waits for the end of the gesture: a pinch of -1 then +2 leaves step 0
            // open until EndGesture and a short wait.
            game.Input.Pinch(2);
            Frames.Run();
            Assert.DoesNotContain("Complete step 0", Log);
            game.Input.EndGesture();
            Do("wait 0.1");
            Assert.Contains("Complete step 0:ScaleCamera", Log);
            Assert.Contains("hint: swipe (900, 400) -> (900, 500)", Screen());
            // Pushing the stick 0 -0.5 leaves step 1 open while 0 1 completes it, and the joystick
            // is then blocked again with its knob centred.
            Do("stick 0 -0.5");
            Assert.DoesNotContain("Complete step 1", Log);
            Do("stick 0 1");
            Assert.Contains("Complete step 1:ScaleCamera", Log);
            Assert.Contains("joystick: blocked, in tutorial, knob (0, 0)", Screen());
            Assert.Equal(14, game.CameraGroup.CameraPositionY);
        }

        [Fact]
        public void RotateCameraCompletesWhenTheGestureEndsTheConfiguredWay()
        {
            var game = Play("{Type:'RotateCamera',CameraScaleWithTouches:true,CameraPositiveMove:true}", "{Type:'RotateCamera'}", LongWait);
            Assert.Contains("hint: swipe (270, 1440) -> (270, 480), mirrored | hint: swipe (810, 480) -> (810, 1440)", Screen());
            // A twist of 10 alone leaves step 0 open; the following twist of -20 completes it.
            Do("twist 10");
            Assert.DoesNotContain("Complete step 0", Log);
            Do("twist -20");
            Assert.Contains("Complete step 0:RotateCamera", Log);
            Assert.Contains("hint: swipe (900, 400) -> (1000, 400)", Screen());
            Do("stick 0.5 0");
            Assert.Contains("Complete step 1:RotateCamera", Log);
            Assert.Contains("joystick: blocked, in tutorial, knob (0, 0)", Screen());
            Assert.Equal(-5, game.CameraGroup.CameraRotationY);
        }

        [Fact]
        public void ClickJoystickCompletesAndBlocksItAgain()
        {
            Play("{Type:'ClickJoystick'}", LongWait);
            Assert.Contains("hint: tap (900, 400), no hand\n", Screen());
            Do("tap Joystick");
            Assert.Contains("Complete step 0:ClickJoystick", Log);
            Assert.True(Game.Joystick.IsBlocked);
        }

        [Fact]
        public void SubscriptionOfferSendsShowAndCompletedBuysAndCompletesOnClose()
        {
            Play("{Type:'ShowSubscriptionOffer',ShowSubscriptionOfferOnStart:true}", LongWait);
            Assert.Contains("windows: SubscriptionWindow", Screen());
            Assert.Contains("[AppMetrica] Offer {\"tutorial\":{\"offer_solo1\":\"show\"}}", Log);
            // The buy command by itself logs no purchase; the buy event appears once the store
            // marks the pack owned.
            Do("buy pack_ice");
            Assert.DoesNotContain("buy", Log);
            Store.MarkOwned("pack_ice");
            Assert.Contains("[Facebook] Offer {\"tutorial\":{\"offer_solo1\":\"buy\"}}", Log);
            Do("tap SubscriptionWindow");
            Assert.Contains("Complete step 0:ShowSubscriptionOffer", Log);
        }

        [Fact]
        public void OwnedSubscriptionSkipsTheOffer()
        {
            // Owning the weekly subscription before the scene starts makes the step skip its
            // window and show event, and the tutorial event it sends carries the key defaultData
            // rather than the step's statData.
            Store.MarkOwned("subscription_week");
            Play("{Type:'ShowSubscriptionOffer',statData:'first'}", LongWait);
            Assert.Contains("windows: none", Screen());
            Assert.DoesNotContain("show", Log);
            Assert.Contains("[Facebook] Tutorial {\"defaultData\":\"1\"}", Log);
        }

        [Fact]
        public void PacksAreReportedOnceAndAllOnlyAfterARestart()
        {
            // Saves three ice elements before the first start, so that start reports the first,
            // ice and first_ice packs but nothing of sand.
            var progress = new PlayerProgress();
            new[] { "CUB_ICE", "CUB_SNOW", "CUB_FROST" }.ToList().ForEach(progress.AddNewAvalibleElement);
            progress.Save();
            Play(LongWait);
            Assert.True(Log.Contains("Combination {\"All\":\"first\"}") && Log.Contains("{\"All\":\"ice\"}") && Log.Contains("{\"All\":\"first_ice\"}"));
            Assert.DoesNotContain("sand", Log);
            Clear();
            new[] { "CUB_SAND", "CUB_STONE", "CUB_CLAY", "CUB_SLUSH" }.ToList().ForEach(Game.PlayerProgress.AddNewAvalibleElement);
            Game.PlayerProgress.Save();
            Restart();
            Assert.True(Log.Contains("{\"All\":\"sand\"}") && Log.Contains("{\"All\":\"first_sand\"}") && Log.Contains("{\"All\":\"sand_ice\"}"));
            // Every sand_ice line is removed first, since it also ends in ice"}; what remains must
            // hold no repeat of the ice pack.
            Assert.DoesNotContain("ice\"}", Log.Replace("sand_ice\"}", ""));
            Assert.DoesNotContain("cubesComplete", Log);
            Restart();
            Assert.Equal(2, Count("Combination {\"All\":\"cubesComplete\"}"));
        }

        [Fact]
        public void MissionAndOfferStatistics()
        {
            Play(LongWait);
            var products = Game.Container.Resolve<ConfigProducts>().Products;
            StatisticMission.SetMissionComplete(3);
            StatisticOffers.SendShowOrBuyOffersStat(StatisticsEventkey.Buy, "shop", products[1]);
            StatisticOffers.SendBuySubcription(products[2]);
            StatisticOffers.SendBuySubcription(new BaseConfigProduct());
            Assert.Contains("[AppMetrica] Mission {\"Done\":\"3\"}", Log);
            Assert.Contains("[AppMetrica] Offer {\"Buy\":{\"shop\":\"ice\"}}", Log);
            Assert.Equal(2, Count("Offer {\"Buy\":{\"subscribe\":\"sand\"}}"));
            Assert.Equal(4, Count("] Offer"));
        }

        [Fact]
        public void GesturesOnABlockedJoystickOrADisabledCameraChangeNothing()
        {
            // The running tutorial keeps the joystick blocked and the camera disabled, so the
            // stick gives one joystick line, pinch, twist and pan give one camera line each, and
            // the screen stays the same.
            Play(LongWait);
            var before = Screen();
            Do("stick 0 1", "pinch 1", "twist 1", "pan 1 0", "tap Joystick");
            Assert.Equal(before, Screen());
            Assert.Contains("The joystick is blocked\nThe camera does not move now\nThe camera does not move now\nThe camera does not move now\n", Log);
        }
    }
}
