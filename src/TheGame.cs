using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace garmenex
{
    /// <summary>
    /// The game: holds every list of the level, updates it while it is played and draws it.
    /// </summary>
    public class TheGame : Game
    {
        /// <summary>
        /// Set in the constructor, before any object of the level is made.
        /// </summary>
        public static TheGame instance;
        GraphicsDeviceManager graphics;
        public SpriteBatch spriteBatch;
        public Random random = new Random();
        public List<Soldier> soldiers;
        public List<Civil> civils;
        public List<Zombie> zombies;
        public List<Character> characters;
        /// <summary>
        /// Buildings and walls.
        /// </summary>
        public List<GameObject> buildings;
        public List<Turret> turrets;
        public List<Bullet> bullets;
        public List<Blood> blood;
        public List<GameObject> deadObjects;
        public Player player;
        public List<Node> graph;
        public Level level;
        public KeyboardState keyboardState;
        public GamePadState gamePadState;
        public bool isAbleToPress, isGame, isTutorial, isLevelEditor, isEndMenu, isDefeat;
        public int levelScore, zombiesLost;
        public float SoundVolume = 1f;

        public TheGame()
        {
            instance = this;
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = (int)Constants.CURR_RESOLUTION.X;
            graphics.PreferredBackBufferHeight = (int)Constants.CURR_RESOLUTION.Y;
            graphics.IsFullScreen = Constants.isFullScreen;
            Content.RootDirectory = "Content";
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            StartLevel();
        }

        /// <summary>
        /// Builds the level afresh, with the score and the losses at 0.
        /// </summary>
        public void StartLevel()
        {
            soldiers = new List<Soldier>();
            civils = new List<Civil>();
            zombies = new List<Zombie>();
            characters = new List<Character>();
            buildings = new List<GameObject>();
            turrets = new List<Turret>();
            bullets = new List<Bullet>();
            blood = new List<Blood>();
            deadObjects = new List<GameObject>();
            graph = new List<Node>();
            levelScore = 0;
            zombiesLost = 0;
            isEndMenu = false;
            isDefeat = false;
            isAbleToPress = false;
            isGame = true;
            Window.Title = "garmenex";
            level = new Level();
        }

        protected override void Update(GameTime gameTime)
        {
            keyboardState = Keyboard.GetState();
            gamePadState = GamePad.GetState(PlayerIndex.One);
            UpdateLevel((float)gameTime.ElapsedGameTime.TotalSeconds);
            base.Update(gameTime);
        }

        /// <summary>
        /// One step of play with the input already read into keyboardState and gamePadState.
        /// After the end only Enter and Escape are read.
        /// </summary>
        public void UpdateLevel(float time)
        {
            if (keyboardState.IsKeyDown(Keys.Escape))
            {
                Exit();
            }
            if (isEndMenu)
            {
                Window.Title = (isDefeat ? "Defeat" : "Victory") + "  score " + levelScore + "  zombies lost " + zombiesLost + "  (Enter: play again, Escape: quit)";
                if (keyboardState.IsKeyDown(Keys.Enter))
                {
                    StartLevel();
                }
                return;
            }
            // A key or button held across the start of a level does nothing until it is released.
            if (keyboardState.GetPressedKeyCount() == 0 && gamePadState.Buttons == new GamePadButtons())
            {
                isAbleToPress = true;
            }
            // Objects remove themselves from the lists while updating, so copies are walked.
            foreach (Character character in characters.ToList())
            {
                character.Update(time);
            }
            foreach (Turret turret in turrets.ToList())
            {
                turret.Update(time);
            }
            foreach (Bullet bullet in bullets.ToList())
            {
                bullet.Update(time);
            }
            if (soldiers.Count == 0 && civils.Count == 0)
            {
                isEndMenu = true;
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(new Color(96, 104, 80));
            foreach (Blood splat in blood)
            {
                splat.Draw();
            }
            foreach (GameObject dead in deadObjects)
            {
                dead.Draw();
            }
            foreach (GameObject o in buildings.Concat(characters).Concat(turrets).OrderBy(o => o.GetDrawBaseHeight()))
            {
                o.Draw();
            }
            foreach (Bullet bullet in bullets)
            {
                bullet.Draw();
            }
            base.Draw(gameTime);
        }
    }
}
