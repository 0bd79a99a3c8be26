/*
 * Renders a grid-based raycast view into its own render target. For every screen column, Update
 * casts one ray per map layer with a DDA grid walk and records a one-pixel-wide wall slice: which
 * column of the wall sheet to use, where to draw it, and a distance shade. For layer 0 it also
 * maps each floor pixel below the wall to a floor-texture coordinate and projects every object
 * into a screen rectangle. Casting runs once after each Draw, guarded by _drawn, and the layer
 * tasks are skipped when the camera pose is unchanged. Draw then paints the sky, the upper layers,
 * the floor and the bottom-layer columns interleaved with objects, and OnDraw copies the result
 * onto the scene surface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.FourEngine.Resources;
using MonoGame.FourEngine.Services;

namespace MonoGame.FourEngine.Raycast
{
    /// <summary>
    /// Map.Layers must hold at least one grid, because objects and floor are cast against layer 0
    /// and Draw always reads _levels[0].
    /// </summary>
    public class RaycastComponent : Component
    {
        public const bool OptimizeIdle = true;

        protected GraphicsDevice GraphicsDevice;
        protected SpriteBatch Batch;
        protected int Width, Height;
        /// <summary>
        /// Side length in pixels of one square wall tile; the wall sheet holds one tile per wall
        /// type side by side along X.
        /// </summary>
        protected int TextureSize;

        /// <summary>
        /// One column per texture x, each 1 pixel wide and TextureSize tall; CastLevel copies one
        /// and shifts it to the tile of the wall type that was hit.
        /// </summary>
        private Rectangle[] _slices;
        /// <summary>
        /// One entry per map layer, holding per-column destination, source, shade and emptiness;
        /// CastLevel writes these and Draw reads them.
        /// </summary>
        private Layer[] _levels;
        /// <summary>
        /// Camera-space x of each screen column, spanning -1 at the left edge toward +1.
        /// </summary>
        private float[] _camX;

        /// <summary>
        /// Floor-texture coordinate for each column and each row below the horizon, indexed by y -
        /// _floorHeight; only the layer-0 cast writes it, and RedrawFloorTexture reads it.
        /// </summary>
        private Point[,] _floorMapping;
        /// <summary>
        /// Per-row distance factor Height/(2*row), counting rows from the horizon; for example,
        /// Height 200 and row 50 give 2.
        /// </summary>
        private float[] _floorDistance;
        private Texture2D _floorCanvas;
        private Color[] _floorData;
        /// <summary>
        /// Horizon row; walls and objects are centred on it, and the floor starts there.
        /// </summary>
        private int _floorHeight;

        /// <summary>
        /// Tells why the DDA walk stopped: it is still walking, it reached a non-zero cell, or it
        /// left the checked part of the grid.
        /// </summary>
        enum Hit
        {
            None,
            Wall,
            Bound
        }

        /// <summary>
        /// Keyed by index in Objects; Rectangle.Empty marks an object at or behind the camera
        /// plane.
        /// </summary>
        private Dictionary<int, Rectangle> _objectOnScreen = new Dictionary<int, Rectangle>();
        private Dictionary<int, Color> _objectColor = new Dictionary<int, Color>();
        /// <summary>
        /// Object indices in ascending on-screen height; DrawObject consumes them during Draw.
        /// </summary>
        private Queue<int> _objectStack = new Queue<int>();
        public List<IRaycastObject> Objects { get; internal set; } = new List<IRaycastObject>();

        public IRaycastMap Map { get; }
        public IRaycastCamera Camera { get; }

        protected Sprite WallTextures { get; }
        protected Texture2D FloorTexture { get; }
        protected Texture2D FloorShadow { get; }
        protected Texture2D SkyBox { get; }
        /// <summary>
        /// The constructor reads this property, so an override runs before the derived constructor
        /// body has set any of its fields.
        /// </summary>
        protected virtual ISpriteBatchFactory SpriteBatchFactory => ServiceLocator.SpriteBatchFactory;

        /// <summary>
        /// Created on the first OnDraw at Width by Height and then reused.
        /// </summary>
        private RenderTarget2D _renderTarget;

        /// <summary>
        /// Starts true so the first Update casts; Update clears it and Draw sets it, so at most one
        /// cast happens per Draw.
        /// </summary>
        private bool _drawn = true;
        /// <summary>
        /// These start as zero vectors, so the first cast always recasts unless the camera pose is
        /// all zeros.
        /// </summary>
        private Vector2 _prevCameraPosition;
        private Vector2 _prevCameraPlane;
        private Vector2 _prevCameraDirection;

        /// <summary>
        /// Needs FourEngineGame.Current to be set, and throws ArgumentException when the wall tile
        /// is not square.
        /// </summary>
        public RaycastComponent(IRaycastMap map, IRaycastCamera camera, Point resolution, TexturePack texturePack)
        {
            GraphicsDevice = FourEngineGame.Current.GraphicsDevice;
            Batch = SpriteBatchFactory.Create(GraphicsDevice);
            Map = map;
            Camera = camera;
            Width = resolution.X;
            Height = resolution.Y;
            _floorHeight = Height / 2;
            if (texturePack.Walls.Size.X != texturePack.Walls.Size.Y)
                throw new ArgumentException("[WallTextures] should have a square size");
            TextureSize = texturePack.Walls.Size.X;
            WallTextures = texturePack.Walls;
            FloorTexture = texturePack.Floor;
            FloorShadow = texturePack.FloorShadow;
            SkyBox = texturePack.SkyBox;
            InitializeArrays();
        }

        private void InitializeArrays()
        {
            // The layer count is fixed here from Map.Layers; layers added to the map later get no
            // Layer entry.
            _levels = CreateLevels().ToArray();
            _slices = CreateSlices().ToArray();
            // The floor covers the rows from the horizon down, one more than _floorHeight for an
            // odd Height.
            _floorCanvas = new Texture2D(GraphicsDevice, Width, Height - _floorHeight);
            _floorMapping = new Point[Width, Height - _floorHeight];
            // Sized to TextureSize squared and indexed as X + Y*TextureSize, so the floor texture
            // is read as a tile of the same size as a wall tile.
            _floorData = new Color[this.TextureSize * this.TextureSize];
            FloorTexture.GetData(_floorData);
            _floorDistance = new float[Height - _floorHeight];
            for (int y = 0; y < Height - _floorHeight; y++)
            {
                // At y = 0 this is a division by zero and gives infinity, but rows that close to
                // the horizon are never sampled because floor casting starts 64 rows below it.
                _floorDistance[y] = Height/(2.0f*y);
            }
            _camX = new float[Width];
            for (int x = 0; x < Width; x++)
            {
                // For example, Width 320 gives -1 at x = 0, 0 at x = 160 and 0.99375 at x = 319.
                _camX[x] = (2*x/(float) Width) - 1;
            }
        }

        /// <summary>
        /// Each layer starts with full-height destination columns, default colors and IsEmpty false
        /// until the first cast.
        /// </summary>
        private IEnumerable<Layer> CreateLevels()
        {
            foreach (var z in Map.Layers)
            {
                yield return new Layer()
                {
                    DestinationRect = CreateLevelDestinationRect().ToArray(),
                    SourceRect = new Rectangle[Width],
                    Color = new Color[Width],
                    IsEmpty = new bool[Width]
                };
            }
        }

        private IEnumerable<Rectangle> CreateSlices()
        {
            for (int i = 0; i < TextureSize; i++)
            {
                yield return new Rectangle(i, 0, 1, TextureSize);
            }
        }

        /// <summary>
        /// Column i is drawn at x = i, 1 pixel wide; CastLevel later changes only Y and Height.
        /// </summary>
        private IEnumerable<Rectangle> CreateLevelDestinationRect()
        {
            for (int i = 0; i < Width; i++)
            {
                yield return new Rectangle(i, 0, 1, Height);
            }
        }

        /// <summary>
        /// Called on the updating thread, once per cast, before any ray is cast.
        /// </summary>
        protected virtual void OnBeginCast()
        {
        }

        /// <summary>
        /// Called from the object task, not the updating thread, for each object in front of the
        /// camera, with its index in Objects.
        /// </summary>
        protected virtual void OnCastedObject(IRaycastObject obj, Rectangle destinationRect, int i)
        {
        }

        public void Update(UpdateEventArgs args)
        {
            if (_drawn)
            {
                this.OnBeginCast();
                this.Raycast();
                // Previous camera values are stored only after casting, so the next Raycast
                // compares against the pose used for the last cast.
                _prevCameraDirection = this.Camera.Direction;
                _prevCameraPlane = this.Camera.Plane;
                _prevCameraPosition = this.Camera.Position;
            }
            _drawn = false;
        }

        public void Raycast()
        {
            // True when any of direction, plane or position differs from the pose stored after the
            // last cast.
            var shouldRecast = !((this.Camera.Direction == _prevCameraDirection) && (Camera.Plane == _prevCameraPlane) &&
                            (Camera.Position == _prevCameraPosition));
            // The last slot holds the object task. When nothing moved, the layer slots stay null,
            // and since Task.WaitAll rejects null entries, only the object task is awaited then.
            var tasks = new Task[_levels.Length + 1];
            // Vertical Levels
            if (shouldRecast)
            {
                // Each layer task writes only its own Layer arrays, and only layer 0 also writes
                // _floorMapping, so the tasks do not write to the same arrays.
                for (int z = _levels.Length - 1; z >= 0; z--)
                {
                    // The loop variable is shared across iterations, so each lambda captures this
                    // per-iteration copy instead.
                    var level = z;
                    tasks[level] = new Task(() =>
                    {
                        for (int i = 0; i < Width; i++)
                        {
                            CastLevel(i, this.Map.Layers[level], _levels[level].SourceRect, _levels[level].DestinationRect,
                                _levels[level].Color, level);
                        }
                    });
                    tasks[level].Start();
                }
            }

            // Objects
            var objectCastTask = tasks[tasks.Length - 1] = new Task(() =>
            {
                // Objects are cast even when the camera is still, since their positions can change
                // between frames.
                for (int i = 0; i < Width; i++)
                {
                    CastObjects(i, Map.Layers[0]);
                }
                // Keeps only objects with positive screen height and orders them from shortest
                // (farthest) to tallest. For example, heights 40, 0 and 120 for objects 0, 1 and 2
                // give the queue 0, 2.
                _objectStack = new Queue<int>(Objects.Select((o, i) => new {Order = i, Height = _objectOnScreen[i].Height})
                    .Where((o, i) => _objectOnScreen[i].Height > 0)
                    .OrderBy(x => x.Height).Select(x => x.Order));
            });

            objectCastTask.Start();
            if (shouldRecast)
            {
                Task.WaitAll(tasks);
            }
            else
            {
                objectCastTask.Wait();
            }
        }

        /// <summary>
        /// Each object is moved into camera space with the inverse of the matrix whose columns are
        /// the plane and the direction; transformY is the depth along the view direction.
        /// </summary>
        private void CastObjects(int x, int[,] grid)
        {
            for (int index = 0; index < Objects.Count; index++)
            {
                var obj = Objects[index];
                obj.UpdateFrameByCamera(Camera);
                var relPos = obj.Position - Camera.Position;
                float invDet = 1.0f/(Camera.Plane.X*Camera.Direction.Y - Camera.Direction.X*Camera.Plane.Y);
                float transformX = invDet*(Camera.Direction.Y*relPos.X - Camera.Direction.X*relPos.Y);
                float transformY = (invDet*(-Camera.Plane.Y*relPos.X + Camera.Plane.X*relPos.Y));
                // Objects at or behind the camera plane get an empty rectangle, so the queue built
                // in Raycast leaves them out.
                if (transformY <= 0)
                {
                    _objectOnScreen[index] = Rectangle.Empty;
                    continue;
                }
                // Maps transformX/transformY to the screen; with Width 320, transformX 1 and
                // transformY 2, the centre lands at 160*1.5 = 240.
                var objX = (int) ((Width/2)*(1.0f + transformX/transformY));
                // Height shrinks with depth and the sprite is centred on the horizon. For example,
                // Height 200 at depth 4 gives h 50 and top 75.
                var h = Math.Abs((int) (Height/transformY));
                var top = -(h/2) + _floorHeight;
                var ratio = h/(float) obj.Sprite.Size.Y;
                // The width is scaled by the same ratio as the height to keep the sprite's aspect,
                // and it is then shifted left by half so objX is the left edge.
                var w = (int) (obj.Sprite.Size.X*ratio);
                objX -= w/2;
                var destinationRect = new Rectangle(objX, top, w, h);
                _objectOnScreen[index] = destinationRect;
                // Below 85 pixels the tint darkens linearly (h 50 gives gray 150), and from 85 up
                // it is white, so the shade reaches near full brightness right at the switch.
                if (h < 85)
                {
                    var tone = h*3;
                    _objectColor[index] = new Color(tone, tone, tone);
                }
                else
                {
                    _objectColor[index] = Color.White;
                }
                OnCastedObject(obj, destinationRect, index);
            }
        }

        /// <summary>
        /// Casts one column of one layer; levelIndex selects both the grid and which Layer's
        /// IsEmpty is written, and layer 0 also fills that column of the floor mapping.
        /// </summary>
        public void CastLevel(int x, int[,] grid, Rectangle[] sourceRect,
            Rectangle[] destinationRect, Color[] color, int levelIndex)
        {
            try
            {
                float cameraX = _camX[x]; // x-coordinate in camera space
                // The ray sweeps across the camera plane, from direction minus plane on the left
                // to direction plus plane on the right.
                float rayDirX = Camera.Direction.X + Camera.Plane.X * cameraX;
                float rayDirY = Camera.Direction.Y + Camera.Plane.Y * cameraX;

                //which box of the map we're in  
                float playerX = Camera.Position.X;
                float playerY = Camera.Position.Y;
                int mapX = (int)playerX;
                int mapY = (int)playerY;
                float totalDist = 0.0f;
                //length of ray from one x or y-side to next x or y-side
                float deltaDistX = (float)Math.Sqrt(1 + (rayDirY * rayDirY) / (rayDirX * rayDirX));
                float deltaDistY = (float)Math.Sqrt(1 + (rayDirX * rayDirX) / (rayDirY * rayDirY));
                //what direction to step in x or y-direction (either +1 or -1)
                int stepX, stepY;
                var status = Hit.None;
                int side = -1;
                //calculate step and initial sideDist
                //length of ray from current position to next x or y-side
                float sideDistX;
                float sideDistY;

                if (rayDirX < 0)
                {
                    stepX = -1;
                    // Starts at the fraction of a cell to the first gridline; for example, playerX
                    // 3.25 heading left gives 0.25*deltaDistX.
                    sideDistX = (playerX - mapX) * deltaDistX;
                }
                else
                {
                    stepX = 1;
                    sideDistX = (mapX + 1.0f - playerX) * deltaDistX;
                }
                if (rayDirY < 0)
                {
                    stepY = -1;
                    sideDistY = (playerY - mapY) * deltaDistY;
                }
                else
                {
                    stepY = 1;
                    sideDistY = (mapY + 1.0f - playerY) * deltaDistY;
                }
                //perform DDA
                while (status == Hit.None)
                {
                    //jump to next map square, OR in x-direction, OR in y-direction  
                    if (sideDistX < sideDistY)
                    {
                        // side 0 means the ray crossed a vertical gridline (an x side), and side 1
                        // means it crossed a horizontal one.
                        sideDistX += deltaDistX;
                        mapX += stepX;
                        side = 0;
                    }
                    else
                    {
                        sideDistY += deltaDistY;
                        mapY += stepY;
                        side = 1;
                    }
                    //Check if ray has hit a wall
                    if (mapX < grid.GetUpperBound(0) && mapY < grid.GetUpperBound(1) && mapX > 0 && mapY > 0)
                    {
                        // Any positive cell is a wall; its value minus one later picks the wall
                        // tile.
                        if (grid[mapX, mapY] > 0)
                            status = Hit.Wall;
                    }
                    else
                    {
                        // Leaving the checked range ends the walk, and the cell is clamped into
                        // the grid so the grid read after the loop stays within the array.
                        status = Hit.Bound;
                        if (mapX < 0) mapX = 0;
                        else if (mapX > grid.GetUpperBound(0)) mapX = grid.GetUpperBound(0);
                        if (mapY < 0) mapY = 0;
                        else if (mapY > grid.GetUpperBound(1)) mapY = grid.GetUpperBound(1);
                    }
                }

                if (side == 0)
                {
                    // The perpendicular distance avoids fisheye. (1 - step)/2 is 1 when stepping
                    // negative, which moves the hit onto the near face. For example, playerX 2.5,
                    // stepX 1, mapX 5 and rayDirX 0.5 give 5.
                    totalDist = (mapX - playerX + (1 - stepX) / 2) / rayDirX;
                }
                else
                {
                    totalDist = (mapY - playerY + (1 - stepY) / 2) / rayDirY;
                }
                if (totalDist < 0)
                {
                    // Replaces a negative distance with the smallest positive float, so the
                    // divisor below is positive.
                    totalDist = float.Epsilon;
                }
                //Calculate height of line to draw on screen
                var lineHeight = (int)(Height / totalDist);

                //calculate lowest and highest pixel to fill in current stripe
                var lineStart = -lineHeight / 2 + _floorHeight;

                // A zero cell, which is reachable through Hit.Bound, gives -1 and marks the column
                // empty, so Draw skips its wall slice.
                var wallType = grid[mapX, mapY] - 1;
                _levels[levelIndex].IsEmpty[x] = wallType < 0;

                float wallX;
                //calculate value of wallX
                if (side == 0) wallX = playerY + totalDist * rayDirY;
                else wallX = playerX + totalDist * rayDirX;
                // Keeps only the fractional hit position along the wall face: y for x sides and x
                // for y sides.
                wallX -= (float)Math.Floor(wallX);

                //x coordinate on the texture
                int texX = (int)(wallX * TextureSize);
                // Mirrors the texture column on these faces so textures are not reversed; with
                // TextureSize 64, texX 16 becomes 47.
                if (side == 0 && rayDirX > 0) texX = TextureSize - texX - 1;
                if (side == 1 && rayDirY < 0) texX = TextureSize - texX - 1;

                sourceRect[x] = _slices[texX];
                // Moves the slice to its tile in the sheet; for example, wallType 2, TextureSize
                // 64 and texX 16 give source X 144.
                sourceRect[x].X += wallType*TextureSize;
                destinationRect[x].Height = lineHeight;
                // Each level lifts the slice by its own height times the level, so a layer-1 wall
                // at the same distance sits on top of the layer-0 wall. For example, lineStart 75,
                // height 50 and level 1 give Y 25.
                destinationRect[x].Y = lineStart - lineHeight*levelIndex;
                if (lineStart < 0) lineStart = 0;

                if (lineHeight < 85)
                {
                    var tone = lineHeight*3;
                    color[x] = new Color(tone, tone, tone);
                }
                else
                {
                    color[x] = Color.White;
                }
                // The floor is mapped only from the bottom layer, starting at the bottom edge of
                // its wall slice.
                if (levelIndex == 0)
                {
                    // Floor
                    var rowStart = _levels[0].DestinationRect[x].Bottom;
                    // floorX and floorY become the world point at the foot of the hit wall. On an
                    // x side the face lies at mapX or mapX + 1 depending on ray direction, with
                    // wallX along y; y sides swap the roles.
                    float floorX, floorY;
                    // draw the floor from drawEnd to the bottom of the screen
                    if (side == 0 && rayDirX > 0)
                    {
                        floorX = mapX;
                        floorY = mapY + wallX;
                    }
                    else if (side == 0 && rayDirX < 0)
                    {
                        floorX = mapX + 1.0f;
                        floorY = mapY + wallX;
                    }
                    else if (side == 1 && rayDirY > 0)
                    {
                        floorX = mapX + wallX;
                        floorY = mapY;
                    }
                    else
                    {
                        floorX = mapX + wallX;
                        floorY = mapY + 1.0f;
                    }
                    float distWall = totalDist;
                    for (int y = rowStart; y < Height; y++)
                    {
                        // Rows up to 64 below the horizon keep this fixed texel (1, 1).
                        int floorTexX = 1;
                        int floorTexY = 1;

                        var vanishing = _floorHeight + 64;
                        if (y > vanishing)
                        {
                            // The weight runs from 0 at the camera to 1 at the wall foot. For
                            // example, Height 200, row 80 and distWall 5 give 1.25/5 = 0.25, a
                            // quarter of the way to the wall.
                            var currentDist = _floorDistance[y - _floorHeight]/distWall;
                            float currentFloorX = currentDist*floorX + (1.0f - currentDist)*Camera.Position.X;
                            float currentFloorY = currentDist*floorY + (1.0f - currentDist)*Camera.Position.Y;
                            // Scaling and taking the remainder repeats the floor texture once per
                            // map cell; for example, 3.4 with TextureSize 64 gives 217 % 64 = 25.
                            floorTexX = (int) (currentFloorX * TextureSize) % TextureSize;
                            floorTexY = (int) (currentFloorY * TextureSize) % TextureSize;
                        }
                        _floorMapping[x, y - _floorHeight] = new Point(floorTexX, floorTexY);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void Draw(DrawEventArgs args)
        {
            // In Immediate mode sprites are drawn in call order, so the order of Draw calls below
            // is the painter's order.
            Batch.Begin(SpriteSortMode.Immediate, null, SamplerState.PointClamp);
            // Builds the floor canvas on this thread before the sky and upper levels are drawn: its
            // SetData must run on the drawing thread, which a task would wait for while this thread
            // waits for the task.
            var canvasTask = new Task(RedrawFloorTexture);
            canvasTask.RunSynchronously();
            Batch.Draw(SkyBox, Vector2.Zero, Color.White);
            // Upper layers are drawn per column from the top layer down to layer 1, skipping
            // columns whose ray ended on an empty cell.
            for (int i = 0; i < Width; i++)
            {
                for (int j = _levels.Length - 1; j > 0; j--)
                {
                    if (_levels[j].IsEmpty[i])
                        continue;
                    Batch.Draw(WallTextures.Texture, _levels[j].DestinationRect[i],
                        _levels[j].SourceRect[i], _levels[j].Color[i]);
                }
            }

            // Layer-0 column indices ordered by wall height, from shortest (farthest) to tallest.
            var orderedRects = _levels[0].DestinationRect.Select((r, x) => new { Order = x, Height = r.Height }).OrderBy(
                r => r.Height).Select(x=>x.Order).ToArray();
            canvasTask.Wait();
            // Pixels above each column's wall bottom stay zero in the canvas and are transparent
            // under the default alpha blending, so the canvas covers only floor rows.
            Batch.Draw(_floorCanvas, new Vector2(0,_floorHeight), Color.White);
            Batch.Draw(FloorShadow, new Vector2(0, _floorHeight), Color.White);

            var previousColumn = Rectangle.Empty;
            // An object is drawn right after the first column at least as tall as it. Shorter,
            // farther columns end up beneath it, and taller ones drawn later cover it. For
            // example, columns 30, 50 and 80 with an object of 50 draw the object after the 50
            // column.
            foreach (int i in orderedRects)
            {
                var destinationRect = _levels[0].DestinationRect[i];
                if(!_levels[0].IsEmpty[i])
                Batch.Draw(WallTextures.Texture, _levels[0].DestinationRect[i],
                    _levels[0].SourceRect[i], _levels[0].Color[i]);
                while (_objectStack.Any())
                {
                    var drawingObject = _objectStack.Peek();
                    if(previousColumn.Height >= _objectOnScreen[drawingObject].Height || destinationRect.Height < _objectOnScreen[drawingObject].Height)
                        break;
                    DrawObject(drawingObject);
                }
                previousColumn = destinationRect;          
            }

            // Objects taller than every wall column are drawn last, on top; DrawObject dequeues
            // each one, so this loop ends.
            while (_objectStack.Any())
            {
                var o = _objectStack.Peek();        
                DrawObject(o);
            }          
            Batch.End();
            Batch.Begin();
            Batch.End();
            // Lets the next Update run a new cast.
            _drawn = true;
        }

        /// <summary>
        /// The caller must pass the queue head, because this dequeues without checking it.
        /// </summary>
        private void DrawObject(int i)
        {
            _objectStack.Dequeue();
            var obj = Objects[i];
            var destinationRect = _objectOnScreen[i];
            // Frame is a cell position in sprite-size units; for example, Frame (2, 1) with size
            // (32, 48) selects the source at (64, 48).
            var sourceRect = new Rectangle(obj.Sprite.Size*obj.Frame, obj.Sprite.Size);
            if (destinationRect.Width > 0 && destinationRect.Height > 0)
                Batch.Draw(obj.Sprite.Texture, destinationRect, sourceRect, _objectColor[i]);
        }

        /// <summary>
        /// Rebuilds the whole floor canvas from _floorMapping in row-major order, with row 0 at the
        /// horizon.
        /// </summary>
        private void RedrawFloorTexture()
        {
            //draw the floor from drawEnd to the bottom of the screen
            var dataPoints = new Color[Width*(Height - _floorHeight)];
            for (int x = 0; x < Width; x++)
            {
                var rowStart = _levels[0].DestinationRect[x].Bottom;
                for (int y = rowStart; y < Height; y++)
                {
                    var tex = _floorMapping[x, y - _floorHeight];
                    var loc = tex.X + tex.Y*TextureSize;
                    // An index past the floor texture shows as red; for example, texel (25, 3)
                    // with TextureSize 64 reads index 217.
                    Color color = ((this._floorData.Length-1) < loc) ? Color.Red : this._floorData[loc];
                    dataPoints[x + (y - _floorHeight)*Width] = color;
                }
            }
            _floorCanvas.SetData(dataPoints);
        }

        public override void OnUpdate(UpdateEventArgs args)
        {
            base.OnUpdate(args);
            Update(args);
        }

        public override void OnDraw(DrawEventArgs args)
        {
            base.OnDraw(args);
            if (this._renderTarget == null)
            {
                this._renderTarget = new RenderTarget2D(this.GraphicsDevice, Width, Height);
            }
            // The view is drawn at its own resolution, the scene's surface is restored, and the
            // result is then copied at 0,0 at native size through the scene's batch.
            this.GraphicsDevice.SetRenderTarget(this._renderTarget);
            this.Draw(args);
            this.GraphicsDevice.SetRenderTarget(args.Scene.DrawingSurface.Target);
            args.Batch.Draw(_renderTarget,new Rectangle(0,0,Width,Height),Color.White);
        }
    }
}
