/*
 * Everything is set up in the constructor. One RandomMap instance supplies the camera's start
 * position and the positions of the key and of each enemy, so the view and its objects share one
 * layout. The scene then receives the raycast view entity, followed by those object entities.
 */
using IAmDeadAgain.Core.Generator;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Raycast;
using MonoGame.FourEngine.Resources;

namespace IAmDeadAgain
{
    /// <summary>
    /// A fresh random level seen through the raycast view, from the player's start facing the exit
    /// corridor to the north.
    /// </summary>
    public class GameScene : Scene
    {
        public GameScene()
        {
            var map = new RandomMap();
            var camera = new Camera
            {
                Position = map.PlayerPosition,
                Direction = Orientation.North.GetDirection(),
                Plane = Orientation.North.GetPlane()
            };
            var texturePack = new TexturePack
            {
                Walls = new Sprite(new SpriteDefinition { FileName = "walls.png", Size = new Point(64, 64) }),
                Floor = new Texture("floor.png"),
                FloorShadow = new Texture("floorshadow.png"),
                SkyBox = new Texture("skybox.png")
            };

            // Program.Resolution is also the window size set in Main, so the view and the window
            // match in size.
            this.AddEntity(new RaycastViewEntity(map, camera, Program.Resolution, texturePack));
            this.AddEntity(new Key { Position = map.KeyPosition });
            foreach (var position in map.EnemyPositions)
                this.AddEntity(new Enemy { Position = position });
        }
    }
}
