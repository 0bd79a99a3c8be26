/*
 * Builds a random raycast map: a 24×24 grid of walls (1) is carved with open paths (0), two
 * left-to-right and one top-to-bottom, then wrapped in a wall border and stored as the only layer.
 * The ends of the paths become points of interest, from which the player, exit and key positions
 * are picked. Enemy positions are gathered while carving. Positions are tile indices plus 1.5: one
 * tile for the border and half a tile to reach the tile centre.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MonoGame.FourEngine.Raycast;
using Microsoft.Xna.Framework;

namespace IAmDeadAgain.Core.Generator
{
    public class RandomMap : RaycastMap
    {
        public Vector2 PlayerPosition { get; private set; }
        public Vector2 KeyPosition { get; private set; }
        public Vector2 ExitPosition { get; private set; }
        public List<Vector2> EnemyPositions { get; private set; } = new List<Vector2>();
        /// <summary>
        /// Holds the start and end of each carved path, in carving order. Generate takes the
        /// player, exit and key from it and leaves the rest.
        /// </summary>
        public List<Vector2> PointsOfInterest { get; private set; } = new List<Vector2>();

        public RandomMap()
        {
            var side = 24;
            Generate(side, side, 0.33f);
        }

        private void Generate(int width, int height, float enemySpawnChance)
        {
            var objectOffset = new Vector2(1.5f); // used to convert tile positions to absolute positions
            // The seed is the millisecond part of the clock, so only seeds 0–999 occur.
            var random = new Random(DateTime.UtcNow.Millisecond);
            var field = new int[width, height];

            FillArray(field, 1);

            var exitX = 0;

            // spawn field generator from up to down
            GenerateSpawnField();
            GenerateSpawnField();

            // exit field generator from left-right
            GenerateExitField();

            // Rebinds field to the bordered copy. The local functions captured this variable but
            // are not called after this point.
            field = MakeBorders(field);

            Layers = new List<int[,]> { field };

            // After reversal the order is: exit-path end, exit-path start, second spawn-path end
            // and start, then first spawn-path end and start. So the player starts at the bottom
            // of the vertical path.
            PointsOfInterest.Reverse();
            PlayerPosition = PointsOfInterest.First();
            PointsOfInterest.RemoveAt(0);

            // Marks with 2 the top border tile above the vertical path's start. Layers sees the
            // change because it holds this same array.
            field[exitX, 0] = 2;
            ExitPosition = PointsOfInterest.First();
            PointsOfInterest.RemoveAt(0);

            EnemyPositions = EnemyPositions.Distinct().ToList();

            // Shuffles the four horizontal-path ends that remain, and the key takes one of them.
            PointsOfInterest = PointsOfInterest.OrderBy(x => random.Next()).ToList();
            KeyPosition = PointsOfInterest.First();
            PointsOfInterest.RemoveAt(0);


            void AddEnemy(int x, int y)
            {
                // Keeps enemies out of the bottom four rows, near the player's start; with 24 rows
                // only y 0–19 qualify.
                if (y < height - 4 && random.NextDouble() < enemySpawnChance)
                    EnemyPositions.Add(new Vector2(x, y) + objectOffset);
            }

            void GenerateSpawnField()
            {
                var quarter = height / 4;
                // With height 24, quarter is 6 and the start row falls in 6–17.
                var row = random.Next(quarter, height - quarter);
                PointsOfInterest.Add(new Vector2(0, row) + objectOffset);

                for (int x = 0; x < width; x++)
                {
                    var direction = random.Next(0, 3); // 0 - stay, 1 - down, 2 - up

                    field[x, row] = 0;

                    if (direction != 0 && x != width - 1)
                    {
                        // Gives a run of 1 to quarter−1 cells (1–5 for 24). Next throws if quarter
                        // is below 1, so height must be at least 4.
                        var length = random.Next(1, quarter);

                        AddEnemy(x, row);

                        for (int i = 0; i < length; i++)
                        {
                            // Direction 1 increases row and direction 2 decreases it. Every step
                            // stays in column x, so the path stays connected.
                            row += direction == 1 ? 1 : -1;

                            // Clamps row to 0..height−1; at an edge the same cell is carved again.
                            if (row < 0) row++;
                            if (row == height) row--;

                            field[x, row] = 0;
                        }
                    }
                }

                PointsOfInterest.Add(new Vector2(width - 1, row) + objectOffset);
            }

            void GenerateExitField()
            {
                var quarter = width / 4;
                var column = random.Next(quarter, width - quarter);
                // Taken before column starts to wander; the +1 matches the border that MakeBorders
                // adds later.
                exitX = column + 1;
                PointsOfInterest.Add(new Vector2(column, 0) + objectOffset);

                for (int i = 0; i < height; i++)
                {
                    var direction = random.Next(0, 3); // 0 - stay, 1 - right, 2 - left

                    field[column, i] = 0;

                    if (direction != 0 && i != height - 1)
                    {
                        var length = random.Next(1, quarter);

                        AddEnemy(column, i);

                        for (int j = 0; j < length; j++)
                        {
                            column += direction == 1 ? 1 : -1;

                            if (column < 0) column++;
                            if (column == width) column--;

                            field[column, i] = 0;
                        }
                    }
                }

                PointsOfInterest.Add(new Vector2(column, height - 1) + objectOffset);
            }
        }

        private int[,] MakeBorders(int[,] array)
        {
            // A 24×24 grid becomes 26×26, with the original cells at indices 1–24.
            var newArray = new int[array.GetLength(0) + 2, array.GetLength(1) + 2];
            FillArray(newArray, 1);

            for (int i = 0; i < array.GetLength(0); i++)
                for (int j = 0; j < array.GetLength(1); j++)
                    newArray[i + 1, j + 1] = array[i, j];

            return newArray;
        }

        static void FillArray(int[,] array, int value)
        {
            for (int i = 0; i < array.GetLength(0); i++)
                for (int j = 0; j < array.GetLength(1); j++)
                    array[i, j] = value;
        }
    }
}
