/*
 * Runs the board through the host and engine loop and checks it level by level: the order the
 * board is built in, map tokens, random starts, move detection, reshuffling, refilling, birds and
 * the virus, the map dump and the debug helper. Each test first calls Host.Start(0), then reads
 * state through the singletons GribManager.manager, GameController.action, Supporter.sp and
 * EffectManager.manager. Between direct calls and assertions, Engine.Frame and Engine.Run move the
 * game forward. SnakeOrder, Live and ThreeInALine work out expected results on their own, and the
 * tests compare the board against them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BoardTests
    {
        /// <summary>
        /// A getter, so each read picks up whatever GribManager.manager is at that moment instead
        /// of a reference kept from an earlier scene.
        /// </summary>
        static GribManager Grib { get { return GribManager.manager; } }

        /// <summary>
        /// Starts the host on scene 0 and then enters the level, in that order.
        /// </summary>
        static void Play(int level)
        {
            Host.Start(0);
            Host.Play(level);
        }

        // The cells in the order the board is created: row by row, turning at each edge.
        static IEnumerable<Vector2> SnakeOrder(int width, int height)
        {
            // Even rows run left to right and odd rows right to left. With width 3 and height 2
            // this yields (0,0), (1,0), (2,0), (2,1), (1,1), (0,1).
            for (int y = 0; y < height; y++)
                for (int i = 0; i < width; i++)
                    yield return new Vector2(y % 2 == 0 ? i : width - 1 - i, y);
        }

        /// <summary>
        /// Both an empty cell and a cell whose jewel is flagged isDestroy count as not live, so
        /// ThreeInALine skips jewels that are crashing.
        /// </summary>
        static bool Live(int x, int y)
        {
            return Grib.Jewels[x, y] != null && !Grib.Jewels[x, y].isDestroy;
        }

        // Diagonal stripes of the six colours: no swap lines up three.
        static void NoMoveBoard()
        {
            // Calls SetSprite on all 64 cells without a null check, so it needs a full 8 by 8
            // board. For example, cell (2,5) gets colour (2+5) % 6 = 1.
            for (int x = 0; x < 8; x++)
                for (int y = 0; y < 8; y++)
                    Grib.Jewels[x, y].SetSprite((x + y) % 6);
        }

        /// <summary>
        /// Treats each cell as the start of a horizontal run and of a vertical run of three. The
        /// x+2 and y+2 bounds checks keep each run on the board. Every cell in a run must be live
        /// and share the start cell's JewelType, and the method returns at the first run it finds.
        /// </summary>
        static bool ThreeInALine()
        {
            for (int x = 0; x < Grib.mapSizeX; x++)
                for (int y = 0; y < Grib.mapSizeY; y++)
                {
                    if (x + 2 < Grib.mapSizeX && Enumerable.Range(0, 3).All(i => Live(x + i, y) && Grib.Jewels[x + i, y].JewelType == Grib.Jewels[x, y].JewelType))
                        return true;
                    if (y + 2 < Grib.mapSizeY && Enumerable.Range(0, 3).All(i => Live(x, y + i) && Grib.Jewels[x, y + i].JewelType == Grib.Jewels[x, y].JewelType))
                        return true;
                }
            return false;
        }

        /// <summary>
        /// Loads scene 3 with Level preset instead of calling Host.Play, so the test can watch the
        /// board fill before play begins.
        /// </summary>
        [Fact]
        public void LevelStartFillsTheBoardInSnakeOrderAndBeginsPlay()
        {
            Host.Start(0);
            PLayerInfo.MapPlayer.Level = 1;
            Engine.Load(3);
            // Steps frames until at least 12 cells hold jewels. The null check on Jewels covers
            // frames before the array exists. Index n maps to (n % 8, n / 8), so n = 9 is (1,1).
            while (Enumerable.Range(0, 64).Count(n => Grib.Jewels != null && Grib.Jewels[n % 8, n / 8] != null) < 12)
                Engine.Frame();
            // The filled cells must be exactly the first cells in snake order, so no jewel may
            // appear beyond an empty cell.
            Vector2[] filled = SnakeOrder(8, 8).Where(p => Grib.Jewels[(int)p.x, (int)p.y] != null).ToArray();
            Assert.Equal(SnakeOrder(8, 8).Take(filled.Length), filled);
            Assert.Equal(Valuables.GameState.PREPARE, GameController.action.gameState);
            Engine.Run(10);
            Assert.Equal(Valuables.GameState.PLAYING, GameController.action.gameState);
            // With Level set to 1, the types read in snake order must equal StaticMap.mStatic[0].
            // Exactly one bird must stand on row 0.
            Assert.Equal(StaticMap.mStatic[0], SnakeOrder(8, 8).Select(p => Grib.Jewels[(int)p.x, (int)p.y].JewelType));
            Assert.Equal("Rescue 3 birds to win", Grib.Parent[4].GetChild(2).GetComponent<TextMesh>().text);
            Assert.Equal("0/3", EffectManager.manager.UIText[1].text);
            Assert.All(EffectManager.manager.Hearts, h => Assert.True(h.activeSelf));
            Assert.Equal(1, Enumerable.Range(0, 8).Count(x => Grib.Jewels[x, 0].birdType == Valuables.BirdType.BIRD));
            Assert.True(Supporter.sp.ismoremove);
            Assert.True(GameController.action.Raycaster.enabled);
            Assert.True(GameController.action.Virus == null);
        }

        [Fact]
        public void MapReaderTakesTargetAndTornadoFromTheirTokens()
        {
            Play(3);
            Tornado tornado = GameController.action.Tornados.Single();
            Assert.Equal(new[] { 8, 2, 4 }, new[] { tornado.Size, tornado.x, tornado.y });
            Assert.Equal(5, Valuables.GAMETARGET);
            Transform shown = EffectManager.manager.TornadoText.Single().transform.parent;
            Assert.Equal(new Vector3(1.18f, 2.36f, -0.05f), shown.localPosition);
            Assert.Equal(1.5f, shown.localScale.x);
        }

        /// <summary>
        /// Level 5 has a 7 by 9 board. Cell 0 is switched off and (6,0) holds no jewel, so the
        /// board has holes, yet ThreeInALine must still find no run.
        /// </summary>
        [Fact]
        public void LaterLevelsStartAtRandomWithTheVirusAndNoThreeInALine()
        {
            Play(5);
            Assert.Equal(new[] { 7, 9, 6 }, new[] { Grib.mapSizeX, Grib.mapSizeY, Valuables.GAMETARGET });
            // The virus must be registered on the controller and also sit in the grid at its own
            // position.
            Assert.Equal(new Vector2(3, 4), GameController.action.Virus.JewelPosition);
            Assert.Equal(GameController.action.Virus, Grib.Jewels[3, 4]);
            Assert.False(Grib.Cells[0].isActiveAndEnabled);
            Assert.Null(Grib.Jewels[6, 0]);
            Assert.False(ThreeInALine());
            Assert.Equal(Valuables.GameState.PLAYING, GameController.action.gameState);
        }

        [Fact]
        public void SupporterFindsAMoveOnlyWhereASwapLinesUpThree()
        {
            Play(1);
            NoMoveBoard();
            // On the striped board the search must find no move and leave the hint hidden.
            Supporter.sp.GetSupport(true);
            Assert.False(Supporter.sp.ismoremove);
            Assert.False(Supporter.sp.Hint.activeSelf);
            // Row 0 becomes 0 0 2 0: the last two swap into a line.
            Grib.Jewels[1, 0].SetSprite(0);
            Grib.Jewels[3, 0].SetSprite(0);
            Supporter.sp.GetSupport(true);
            Assert.True(Supporter.sp.ismoremove);
            Assert.True(Supporter.sp.Hint.activeSelf);
            // The hint must sit over (2,0), whose swap with (3,0) turns the row into 0 0 0 2. The
            // x positions are compared to three decimal places.
            Assert.Equal(Grib.Jewels[2, 0].transform.position.x, Supporter.sp.Hint.transform.position.x, 3);
        }

        [Fact]
        public void ReloadGathersTheJewelsAndRetypesThemUntilAMoveExists()
        {
            Play(1);
            NoMoveBoard();
            // Keeps the jewel objects in snake order, so the test can later confirm that the same
            // objects return to the same cells.
            Jewel[] jewels = SnakeOrder(8, 8).Select(p => Grib.Jewels[(int)p.x, (int)p.y]).ToArray();
            Grib.ReLoad();
            // A second call on the board with no move leaves it to the shuffle that is running.
            Grib.TestNomoremove();
            // The shuffle holds the game in PREPARE until it ends.
            Assert.Equal(Valuables.GameState.PREPARE, GameController.action.gameState);
            Engine.Run(9);
            Assert.True(Grib.boxSpriteRenderer.gameObject.activeSelf);
            // Every jewel gathers at the centre of the 8 by 8 grid. Cell positions are index times
            // 0.59, and the middle of indices 0 to 7 is 3.5.
            Assert.All(jewels, j => Assert.Equal(new Vector3(3.5f * 0.59f, 3.5f * 0.59f, -0.3f), j.transform.localPosition));
            Engine.Run(6);
            Assert.Equal(Valuables.GameState.PLAYING, GameController.action.gameState);
            Assert.False(Grib.boxSpriteRenderer.gameObject.activeSelf);
            Assert.Equal(jewels, SnakeOrder(8, 8).Select(p => Grib.Jewels[(int)p.x, (int)p.y]));
            // The objects return to their own cells, but their types no longer match the level's
            // static map, and a move exists again.
            Assert.NotEqual(StaticMap.mStatic[0], jewels.Select(j => j.JewelType));
            Assert.Equal(new Vector3(3 * 0.59f, 2 * 0.59f), Grib.Jewels[3, 2].transform.localPosition);
            Assert.True(Supporter.sp.ismoremove);

            // Refilling five crashed rows takes more jewels than the pool had free.
            for (int y = 3; y < 8; y++)
            {
                // Crashes rows 3 to 7, which is 40 jewels, one row at a time with a time step
                // after each row.
                for (int x = 0; x < 8; x++)
                    Grib.Jewels[x, y].JewelDestroy(10, false, false);
                Engine.Run(1);
            }
            Grib.DropAllJewel();
            Grib.SpawnNewJewel();
            Engine.Run(2);
            // After the drop and spawn, each cell's jewel must report that cell as its
            // JewelPosition.
            Assert.All(SnakeOrder(8, 8), p => Assert.Equal(p, Grib.Jewels[(int)p.x, (int)p.y].JewelPosition));
            // Distinct stops one object in two cells from being counted twice, so 64 means 64
            // separate active jewels.
            Assert.Equal(64, Grib.Jewels.Cast<Jewel>().Distinct().Count(j => j.gameObject.activeSelf));
        }

        [Fact]
        public void RefillDropsJewelsThroughInactiveCellsAndFillsTheTop()
        {
            Play(2);
            Jewel above = Grib.Jewels[3, 5];
            // Destroying a jewel empties its cell at once, before any frame runs.
            Grib.Jewels[3, 2].JewelDestroy(10, false, false);
            Grib.Jewels[3, 7].JewelDestroy(10, false, false);
            Assert.Null(Grib.Jewels[3, 2]);
            Grib.DropAllJewel();
            // Rows 3 and 4 of column 3 are left out of the live check, which matches the drop
            // passing through inactive cells: the jewel from row 5 falls to row 2. The jewel from
            // row 6 moves to row 5, so rows 6 and 7 stay empty until the spawn.
            Assert.Equal(above, Grib.Jewels[3, 2]);
            Assert.Equal(new Vector2(3, 2), above.JewelPosition);
            Assert.Null(Grib.Jewels[3, 6]);
            Assert.Null(Grib.Jewels[3, 7]);
            Grib.SpawnNewJewel();
            Assert.True(new[] { 0, 1, 2, 5, 6, 7 }.All(y => Live(3, y)));
            // The jewel spawned at the top cell, (3,7), becomes the controller's lastJewel.
            Assert.Equal(Grib.Jewels[3, 7], GameController.action.lastJewel);
            Engine.Run(1);
            // After one step the jewels have moved to their cells, so row 2 sits at 2 × 0.59 and
            // row 6 at 6 × 0.59.
            Assert.Equal(new Vector3(3 * 0.59f, 2 * 0.59f), above.transform.localPosition);
            Assert.Equal(new Vector3(3 * 0.59f, 6 * 0.59f), Grib.Jewels[3, 6].transform.localPosition);
        }

        [Fact]
        public void RefillFillsEveryCellOfTheNineRowBoard()
        {
            Play(5);
            Grib.Jewels[0, 8].JewelDestroy(10, false, false);
            Grib.Jewels[6, 5].JewelDestroy(10, false, false);
            Grib.DropAllJewel();
            Grib.SpawnNewJewel();
            Engine.Run(2);
            // Cells are indexed with 8 per row even on the 7-wide board. For example, n = 10 is
            // (3,1), which is cell 3 + 8 = 11. Every active cell must hold a live jewel.
            Assert.All(Enumerable.Range(0, 63).Where(n => Grib.Cells[n % 7 + n / 7 * 8].isActiveAndEnabled), n => Assert.True(Live(n % 7, n / 7)));
            // The refilled top cell (0,8) sits at y = 8 × 0.59.
            Assert.Equal(new Vector3(0, 8 * 0.59f), Grib.Jewels[0, 8].transform.localPosition);
        }

        [Fact]
        public void BirdsClimbAndGoFreeAndTheVirusJumpsUntilItsLastLife()
        {
            Play(5);
            Jewel virus = GameController.action.Virus;
            Grib.AddBird(7);
            // AddBird(7) must put exactly three birds on the board, all on row 0.
            Jewel[] birds = Grib.BirdList.Where(b => b != null).ToArray();
            Assert.Equal(3, birds.Length);
            Assert.All(birds, b => Assert.Equal(0, b.JewelPosition.y));
            Grib.BirdMove();
            Assert.All(birds, b => Assert.Equal(1, b.JewelPosition.y));
            // BirdList is indexed x + 8y, so a bird at (x,1) sits at x + 8.
            Assert.All(birds, b => Assert.Equal(b, Grib.BirdList[(int)(b.JewelPosition.x + 8)]));
            Assert.NotEqual(new Vector2(3, 4), virus.JewelPosition);
            Assert.Equal(virus, Grib.Jewels[(int)virus.JewelPosition.x, (int)virus.JewelPosition.y]);

            Vector2 bird = birds[0].JewelPosition;
            // A hit on the cell above the first bird with true sets its birdType to 1. The same
            // hit with false frees it, raising Target to 1 and the counter text to "1/6", since
            // level 5's target is 6.
            Grib.BirdBonus((int)bird.x, (int)bird.y + 1, true);
            Assert.Equal(1, birds[0].birdType);
            Grib.BirdBonus((int)bird.x, (int)bird.y + 1, false);
            Assert.Equal(Valuables.BirdType.NULL, birds[0].birdType);
            Assert.Equal(1, GameController.action.Target);
            Assert.Equal("1/6", EffectManager.manager.UIText[1].text);

            for (int life = 3; life > 0; life--)
            {
                Vector2 at = virus.JewelPosition;
                int x = (int)at.x, y = (int)at.y;
                // Hits the virus's left neighbour, or its right one on column 0. Each hit takes
                // one life, and the virus moves only while lives remain, so the third hit leaves
                // it in place and removes it.
                Grib.BirdBonus(x > 0 ? x - 1 : x + 1, y, false);
                Assert.Equal(life - 1, virus.VirusLife);
                Assert.Equal(life > 1, at != virus.JewelPosition);
            }
            Assert.True(GameController.action.Virus == null);
            Assert.DoesNotContain(virus, Grib.Jewels.Cast<Jewel>());

            // The birds climb to the ninth row, where a crash below frees them.
            Jewel[] caged = birds.Where(b => b.birdType > 0).ToArray();
            for (int step = 0; step < 8; step++)
            {
                Grib.BirdMove();
                Engine.Run(1);
            }
            // Eight moves bring each bird still caged to row 8, where its BirdList index is x +
            // 64.
            Assert.All(caged, b => Assert.Equal(b, Grib.BirdList[(int)(b.JewelPosition.x + 64)]));
            foreach (Jewel b in caged)
                Grib.BirdBonus((int)b.JewelPosition.x, 7, false);
            Assert.All(caged, b => Assert.Equal(Valuables.BirdType.NULL, b.birdType));
            Assert.Equal(1 + caged.Length, GameController.action.Target);
        }

        [Fact]
        public void BoardDumpWritesTheTypesInSnakeOrder()
        {
            Play(1);
            // Empties (5,3) so that the dump must skip a null cell.
            Grib.Jewels[5, 3] = null;
            string file = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory), "staticmap.txt");
            Host.Find<GPButtonController>().WriteMaptoFile();
            string written = File.ReadAllText(file);
            File.Delete(file);
            IEnumerable<int> expected = SnakeOrder(8, 8).Where(p => p != new Vector2(5, 3)).Select(p => Grib.Jewels[(int)p.x, (int)p.y].JewelType);
            // Each type is followed by ", ", with the trailing separator included, in snake order
            // without the removed cell.
            Assert.Equal(string.Concat(expected.Select(t => t + ", ")), written);
        }

        [Fact]
        public void DebugHelperCopiesColumnsWritesAndLogsACell()
        {
            Play(1);
            testscript debug = Host.Find<testscript>();
            debug.getArray();
            Assert.Equal(Enumerable.Range(0, 8).Select(y => Grib.Jewels[7, y]), debug.collumn7);
            debug.X = 2;
            debug.Y = 5;
            debug.SetPosition(Grib.Jewels[0, 0]);
            // SetPosition puts the same object at (X,Y) = (2,5), so DebugPos logs that jewel's
            // ToString.
            Assert.Equal(Grib.Jewels[0, 0], Grib.Jewels[2, 5]);
            debug.DebugPos();
            Assert.Equal(Grib.Jewels[0, 0].ToString(), Engine.Log.Last());
            debug.Restart();
            Engine.Frame();
            // Restart takes effect on the next frame, which loads level 0.
            Assert.Equal(0, Application.loadedLevel);
        }

        [Fact]
        public void HintMarksAMovableJewelAfterIdleSecondsAndPauseHidesIt()
        {
            Play(1);
            Assert.False(Supporter.sp.Hint.activeSelf);
            // With no input for 5, the hint appears, and Pause hides it again.
            Engine.Run(5);
            Assert.True(Supporter.sp.Hint.activeSelf);
            Host.Find<GPButtonController>().Pause();
            Assert.False(Supporter.sp.Hint.activeSelf);
        }
    }
}
