/*
 * Checks the effect manager's pooled effects and the score, gauge, counters and items they drive,
 * after entering a level through the host. As the counts before and after Engine.Run show, using
 * an effect takes it out of its pool list, and once its time passes it is deactivated and
 * returned. Play returns one jewel of the new board for the effects to act on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EffectTests
    {
        static EffectManager Effects { get { return EffectManager.manager; } }

        static Jewel Play(int level, int x, int y)
        {
            Host.Start(0);
            Host.Play(level);
            return GribManager.manager.Jewels[x, y];
        }

        [Fact]
        public void CrashScoresAndSendsItsEnergyToTheGaugeThenGoesBackToItsPool()
        {
            Jewel jewel = Play(1, 2, 3);
            // The first pool entry is the one the crash uses. Taking it lowers the count by one
            // until it finishes.
            int pool = Effects.JewelCrashBox.Count;
            JewelCrash crash = Effects.JewelCrashBox[0];
            Effects.E_JewelCrash(jewel, 4, 30);
            Assert.True(crash.gameObject.activeSelf);
            // Crash kind 4 plays CrashTrigger[4] on the animator, and 30 points reach both Score
            // and UIText[0].
            Assert.Equal(Valuables.CrashTrigger[4], crash.animator.played.Last());
            Assert.Equal(30, GameController.action.Score);
            Assert.Equal("30", Effects.UIText[0].text);
            Assert.Equal(pool - 1, Effects.JewelCrashBox.Count);
            Engine.Run(2);
            Assert.False(crash.gameObject.activeSelf);
            Assert.Equal(pool, Effects.JewelCrashBox.Count);
            // The gauge fills 1/54 of the way, about 0.0185, per energy, checked to four places.
            Assert.Equal(1 / 54f, Effects.SuperBirdEnergy.fillAmount, 4);
            Effects.E_JewelCrash(jewel, 4, 30, true);
            Engine.Run(2);
            // Passing true as the last argument crashes without sending energy, so the gauge stays
            // at 1/54.
            Assert.Equal(1 / 54f, Effects.SuperBirdEnergy.fillAmount, 4);
        }

        [Fact]
        public void SuperBirdGaugeIsReadyAfter54EnergiesAndEmptiesWhenUsed()
        {
            Play(1, 0, 0);
            for (int i = 0; i < 53; i++)
                Effects.EnergyUp();
            Assert.False(Effects.superBirdEffect[0].activeSelf);
            Effects.EnergyUp();
            // The 54th energy fills the gauge, showing the super-bird effect and item collider 0.
            Assert.True(Effects.superBirdEffect[0].activeSelf);
            Assert.True(GameController.action.ItemColliders[0].gameObject.activeSelf);
            // Using the bird empties the gauge and hides both item collider 0 and item 0.
            Effects.DisableSuperBird(true);
            Assert.Equal(0, Effects.SuperBirdEnergy.fillAmount);
            Assert.False(GameController.action.ItemColliders[0].gameObject.activeSelf);
            Assert.False(GameController.action.Items[0].gameObject.activeSelf);
        }

        [Fact]
        public void RocketBeamsCoverTheActiveRowAndColumnOfA7By9Board()
        {
            Play(5, 0, 4);
            JewelCrash[] beams = Effects.SetBox.Take(2).ToArray();
            Effects.SetEffect(new Vector2(0, 4));
            // Row 4 has cells 0 to 6; column 0 has cells 1 to 8.
            Assert.Equal(0.155f * 7, beams[0].transform.localScale.x, 4);
            Assert.Equal(3 * 0.59f, beams[0].transform.localPosition.x, 4);
            // The column beam covers 8 cells, scaled 1.24 and centred at (1 + 8) / 2 = 4.5 cells,
            // rotated 90 degrees.
            Assert.Equal(0.155f * 8, beams[1].transform.localScale.x, 4);
            Assert.Equal(4.5f * 0.59f, beams[1].transform.localPosition.y, 4);
            Assert.Equal(90, beams[1].transform.localEulerAngles.z);
            Engine.Run(1);
            // After one step both beams have returned, leaving SetBox at 4.
            Assert.Equal(4, Effects.SetBox.Count);
        }

        [Fact]
        public void TeslaStaysOnUntilItsLastAreaLeaves()
        {
            Play(1, 0, 0);
            // Enables are counted, so two enables need two disables before the tesla hides.
            Effects.EnableTesla();
            Effects.EnableTesla();
            Effects.DisableTesla();
            Assert.True(Effects.Tesla[0].activeSelf);
            Effects.DisableTesla();
            Assert.False(Effects.Tesla[0].activeSelf);
        }

        [Fact]
        public void TornadoCountsDownAndStormsOnAMultipleOfThree()
        {
            Play(3, 0, 0);
            TextMesh count = Effects.TornadoText.Single();
            // The count shows 3 minus StepCount mod 3. StepCount 4 gives 2, and StepCount 6 gives
            // 0 and starts the storm. Passing true resets the count to 3.
            GameController.action.StepCount = 4;
            Effects.SetTornadoText();
            Assert.Equal("2", count.text);
            Assert.False(Effects.isTornado);
            GameController.action.StepCount = 6;
            Effects.SetTornadoText();
            Assert.Equal("0", count.text);
            Assert.True(Effects.isTornado);
            Effects.SetTornadoText(true);
            Assert.Equal("3", count.text);
        }

        [Fact]
        public void HeartsGoOutAndASpareHeartMakesALightningJewel()
        {
            Play(1, 0, 0);
            // DisableHeart(2) plays the "Heart" animation on Hearts[1].
            Effects.DisableHeart(2);
            Assert.Equal("Heart", Effects.Hearts[1].GetComponent<Animator>().played.Last());
            // A spare heart hides Hearts[3] and picks exactly one cell. One step later a new jewel
            // there has the same type, lightning power, sprite "light" plus type, and adds 10 to
            // the score.
            Effects.HeartBonus(3);
            Assert.False(Effects.Hearts[3].activeSelf);
            Vector2 cell = Effects.SelectedPos.Single();
            Jewel before = GribManager.manager.Jewels[(int)cell.x, (int)cell.y];
            Engine.Run(1);
            Jewel lightning = GribManager.manager.Jewels[(int)cell.x, (int)cell.y];
            Assert.NotEqual(before, lightning);
            Assert.Equal(Valuables.JewelPower.LIGHTING, lightning.JewelPower);
            Assert.Equal(before.JewelType, lightning.JewelType);
            Assert.Equal("light" + before.JewelType, lightning.Render.sprite.name);
            Assert.Equal(10, GameController.action.Score);
        }

        [Fact]
        public void ItemMagicEggAndEscapeEffectsRunAndGoBackToTheirPools()
        {
            Jewel jewel = Play(1, 2, 0);
            // Hammer shows sprite "item0". Boom with true returns no effect.
            SpriteRenderer item = Effects.ItemCancelEffect(new Vector3(1, 1), Valuables.Item.HAMMER, false);
            Assert.Equal("item0", item.sprite.name);
            Assert.Null(Effects.ItemCancelEffect(Vector3.zero, Valuables.Item.BOOM, true));
            MagicEffect magic = Effects.magicEffect[0];
            Effects.SpawnMagicEffect(5, jewel, new Vector2(1, 1));
            Assert.Equal("jewel5", magic.Render.sprite.name);
            Assert.Equal("jewel5", magic.transform.GetChild(0).renderer.material.name);
            GameObject egg = Effects.EggCrashBox[0];
            Effects.EggCrash(jewel);
            Assert.Equal(jewel.transform, egg.transform.parent);
            GameObject feathers = Effects.BirdEscapeObj[0];
            Effects.BirdEscapeEffect(jewel);
            Assert.Equal("feather" + jewel.JewelType, feathers.particleSystem.renderer.material.name);
            Assert.All(new[] { item.gameObject, magic.gameObject, egg, feathers }, o => Assert.True(o.activeSelf));
            // After 2.1 every effect is inactive and back in its pool list, which sets the counts
            // checked below.
            Engine.Run(2.1f);
            Assert.All(new[] { item.gameObject, magic.gameObject, egg, feathers }, o => Assert.False(o.activeSelf));
            Assert.Contains(item.gameObject, Effects.ItemEffectBox);
            Assert.Equal(3, Effects.magicEffect.Count);
            Assert.Equal(4, Effects.EggCrashBox.Count);
            Assert.Equal(4, Effects.BirdEscapeObj.Count);
        }
    }
}
