/*
 * Drives one on-screen dancer: a lead figure that replays a move sequence, or one of up to four
 * joining players who copy it with face buttons. HandleInput runs the join and colour-picker
 * states, then appends moves to movesList once play is open. Update takes one move at a time at
 * moveListPosition, compares it with the same slot of the master list, and then animates it, marks
 * a miss, or marks the level done. Draw renders body, face, accessories, a mirrored reflection and
 * a shadow from that state. The static textures and colours are shared by all instances, so
 * LoadContent must run before any Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Dancing
{
    class PlayerCharacter
    {
        #region Variables
        /// <summary>
        /// Width in pixels of one face animation tile; Draw also uses it as the vertical gap down
        /// to the reflection and shadow, before zoom.
        /// </summary>
        const int faceTileWidth = 226;
        /// <summary>
        /// Peak jump height in pixels before zoom, reached when actionAnim is 1.
        /// </summary>
        const float maxJump = 50.0f;
        /// <summary>
        /// Peak tilt rotation; SpriteBatch takes rotation in radians, so a full tilt is 0.5 rad.
        /// </summary>
        const float maxTilt = 0.5f;
        public PlayerIndex playerIndex;
        public string gamerTag;
        public bool isBobby;
        /// <summary>
        /// False while waiting to join; a miss that leaves no lives clears it, and so does pressing
        /// B in the picker.
        /// </summary>
        public bool active;
        public bool hasSelectedColor;
        /// <summary>
        /// Set when the player has finished the current sequence, has missed, or has dropped out;
        /// Reset clears it at the start of each level.
        /// </summary>
        public bool finished;
        public int level;
        /// <summary>
        /// Lives left; Lives mode takes one per miss and Draw shows one icon per life.
        /// </summary>
        public int lifes;
        /// <summary>
        /// LoadContent never assigns this, so it must be set before Draw shows the join prompt.
        /// </summary>
        public static SpriteFont font;

        //IS THERE A FACED IDENTIFIED FOR THE PLAYER?
        private Face playerFace;

        //ANIMATION VALS FOR THE FACE
        private float faceAnim;
        /// <summary>
        /// While true, faceAnim plays the current expression forward to its last tile; it is
        /// cleared once faceAnim reaches 1.
        /// </summary>
        private bool faceAnimOn;
        /// <summary>
        /// Hold timer from 0 to 1 that starts after an expression has played in; once it reaches 1,
        /// an active, unfinished player's face plays back out to neutral.
        /// </summary>
        private float faceAnimWait;

        //BLINK ANIMAION WAIT TIME
        private float blinkWait;
        /// <summary>
        /// Set to 1 when a blink starts and falls at 10 per second, so a blink lasts about 0.1 s;
        /// Draw swaps in a blink face while it is above 0.
        /// </summary>
        private float blinkLength;

        //COLOR ASSIGNED FOR PLAYER
        private Color playerColor;

        //POSITION OF THE PLAYER
        private Vector2 playerPosition;
        /// <summary>
        /// Half the body texture's size, shared by every instance and set in LoadContent; used as
        /// the default sprite origin and as the unit for the tilt pivot shifts.
        /// </summary>
        private static Vector2 playerCenter;

        //TEXTURES FOR PLAYER
        private static Texture2D shadowTexture;
        private static Texture2D bodyBaseTexture;
        /// <summary>
        /// Indexed by casting a Face value to int, so the array order must match the Face enum's
        /// numeric values.
        /// </summary>
        private static Texture2D[] faceTexture;
        private static Texture2D aTexture;
        private static Texture2D agTexture;
        private static Texture2D bTexture;
        private static Texture2D bgTexture;
        private static Texture2D xTexture;
        private static Texture2D xgTexture;
        private static Texture2D yTexture;
        private static Texture2D ygTexture;
        private static Texture2D colorBall_l1;
        private static Texture2D colorBall_l2;
        private static Texture2D colorBall_l3;
        private static Texture2D colorBox;

        //PICTURE TEXTURE
        private static Texture2D lifeTexture;
        /// <summary>
        /// Accessory strips of four textures each, picked by the Eye, Head and Mun indices below.
        /// </summary>
        private static List<Texture2D> EyeTextures;
        private static List<Texture2D> HeadTextures;
        private static List<Texture2D> MunTextures;

        //PICTURE INDEX
        private int Eye;
        /// <summary>
        /// Eye, Head and Mun hold -1 for no accessory or 0 to 3 for an entry in the matching list;
        /// Reset sets them.
        /// </summary>
        private int Head;
        private int Mun;

        //ACTION ANIMATION VALS FOR THE BODY
        private bool actionAnimOn;
        /// <summary>
        /// Progress of the current move from 0 to 1; it rises while actionAnimOn is true and then
        /// falls back to 0 before the next move is judged.
        /// </summary>
        private float actionAnim;
        private Action actionType;
        /// <summary>
        /// Set when a miss leaves lives; Reset reads it to skip the accessory reward for that level
        /// and then clears it.
        /// </summary>
        public bool missed;
        /// <summary>
        /// Seconds of rumble left, set to 0.4 on a miss and counted down in Update.
        /// </summary>
        private float vibrate;
        /// <summary>
        /// For players, the moves entered with buttons; for the lead, a copy of the master list
        /// made in Reset.
        /// </summary>
        private List<Action> movesList;
        /// <summary>
        /// Index of the next move to judge, shared between movesList and the master list passed to
        /// Update.
        /// </summary>
        private int moveListPosition;
        /// <summary>
        /// Picker index from 0 to Colors.Length - 1; the picker lays Colors out in two rows, so
        /// even indices sit on the top row and odd ones below.
        /// </summary>
        private int colorSelectorIndex;
        /// <summary>
        /// Shared palette for the colour picker, filled by LoadContent.
        /// </summary>
        private static Color[] Colors;
        #endregion
        #region Load/Unload

        /// <summary>
        /// New players start inactive with finished true, so they play no part in the judging in
        /// Update until they join and Reset runs.
        /// </summary>
        public PlayerCharacter(PlayerIndex playerIndex, bool isBobby)
        {
            this.isBobby = isBobby;
            this.playerIndex = playerIndex;

            playerFace = Face.none;

            hasSelectedColor = false;
            active = false;

            level = 0;
            finished = true;

            actionAnimOn = true;
            actionType = Action.spin;
            actionAnim = 0.0f;

            faceAnim = 0.0f;
            faceAnimOn = true;
            faceAnimWait = 0.0f;
            Eye = -1;
            Head = -1;
            Mun = -1;
            lifes = 3;
            missed = false;
            vibrate = 0f;
            movesList = new List<Action>();
            moveListPosition = 0;

            // The lead starts already joined, coloured and centred, and skips the join and picker
            // steps.
            if (isBobby)
            {
                active = true;

                playerFace = Face.happy;
                playerColor = Color.Blue;
                playerPosition = new Vector2(SaveLoadComponent.screenResolution.X * 0.5f, (SaveLoadComponent.screenResolution.Y * 0.5f));
                hasSelectedColor = true;
            }
            else
            {
                // Fixed seats as fractions of the screen, e.g. on 1280x720 player One stands at
                // (281.6, 180) and Four at (998.4, 504).
                switch (playerIndex)
                {
                    case PlayerIndex.One:
                        playerColor = Color.Pink;
                        playerPosition = new Vector2(SaveLoadComponent.screenResolution.X * 0.22f, (SaveLoadComponent.screenResolution.Y * 0.25f));
                        break;
                    case PlayerIndex.Two:
                        playerColor = Color.Purple;
                        playerPosition = new Vector2(SaveLoadComponent.screenResolution.X * 0.78f, (SaveLoadComponent.screenResolution.Y * 0.25f));
                        break;
                    case PlayerIndex.Three:
                        playerColor = Color.Plum;
                        playerPosition = new Vector2(SaveLoadComponent.screenResolution.X * 0.22f, (SaveLoadComponent.screenResolution.Y * 0.7f));
                        break;
                    case PlayerIndex.Four:
                        playerColor = Color.Peru;
                        playerPosition = new Vector2(SaveLoadComponent.screenResolution.X * 0.78f, (SaveLoadComponent.screenResolution.Y * 0.7f));
                        break;
                }
            }
        }

        /// <summary>
        /// Must run before any instance is drawn, since every texture and the palette are static
        /// and shared.
        /// </summary>
        public static void LoadContent(ContentManager contentManager)
        {
            // Ten picker colours, which Draw lays out as five columns of two.
            Colors = new Color[] { 
                new Color(255, 99, 191), 
                new Color(185, 20, 208), 
                new Color(51, 32, 224), 
                new Color(31, 148, 255), 
                new Color(28, 164, 36), 
                new Color(131, 213, 63), 
                new Color(247, 240, 45), 
                new Color(242, 158, 14), 
                new Color(242, 83, 14), 
                new Color(216, 12, 16)
            };

            shadowTexture = contentManager.Load<Texture2D>("Textures/BlackMirr");

            bodyBaseTexture = contentManager.Load<Texture2D>("Textures/Faces/bodyBase");

            // Each face texture is a horizontal strip of faceTileWidth-wide tiles that
            // getFaceRectangle steps through.
            faceTexture = new Texture2D[8];
            faceTexture[0] = contentManager.Load<Texture2D>("Textures/Faces/faceBase");
            faceTexture[1] = contentManager.Load<Texture2D>("Textures/Faces/faceHappy");
            faceTexture[2] = contentManager.Load<Texture2D>("Textures/Faces/faceJump");
            faceTexture[3] = contentManager.Load<Texture2D>("Textures/Faces/faceLeft");
            faceTexture[4] = contentManager.Load<Texture2D>("Textures/Faces/faceRight");
            faceTexture[5] = contentManager.Load<Texture2D>("Textures/Faces/faceSad");
            faceTexture[6] = contentManager.Load<Texture2D>("Textures/Faces/faceBase_blink");
            faceTexture[7] = contentManager.Load<Texture2D>("Textures/Faces/faceHappy_blink");

            // Depends on bodyBaseTexture, so it must follow that load.
            playerCenter = new Vector2(bodyBaseTexture.Width, bodyBaseTexture.Height) * 0.5f;

            aTexture = contentManager.Load<Texture2D>("Textures/Buttons/Btn_A");
            agTexture = contentManager.Load<Texture2D>("Textures/Buttons/Btn_A_glow");

            bTexture = contentManager.Load<Texture2D>("Textures/Buttons/Btn_B");
            bgTexture = contentManager.Load<Texture2D>("Textures/Buttons/Btn_B_glow");

            xTexture = contentManager.Load<Texture2D>("Textures/Buttons/Btn_X");
            xgTexture = contentManager.Load<Texture2D>("Textures/Buttons/Btn_X_glow");

            yTexture = contentManager.Load<Texture2D>("Textures/Buttons/Btn_Y");
            ygTexture = contentManager.Load<Texture2D>("Textures/Buttons/Btn_Y_glow");

            colorBall_l1 = contentManager.Load<Texture2D>("Textures/colorBall_l1");
            colorBall_l2 = contentManager.Load<Texture2D>("Textures/colorBall_l2");
            colorBall_l3 = contentManager.Load<Texture2D>("Textures/colorBall_l3");
            colorBox = contentManager.Load<Texture2D>("Textures/colorBox");

            lifeTexture = contentManager.Load<Texture2D>("Textures/Menu/life");

            // New lists are created each time, so LoadContent can run again after UnloadContent
            // has cleared them.
            EyeTextures = new List<Texture2D>();
            EyeTextures.Add(contentManager.Load<Texture2D>("Textures/FaceStuff/As_Eye1"));
            EyeTextures.Add(contentManager.Load<Texture2D>("Textures/FaceStuff/As_Eye2"));
            EyeTextures.Add(contentManager.Load<Texture2D>("Textures/FaceStuff/As_Eye3"));
            EyeTextures.Add(contentManager.Load<Texture2D>("Textures/FaceStuff/As_Eye4"));

            HeadTextures = new List<Texture2D>();
            HeadTextures.Add(contentManager.Load<Texture2D>("Textures/FaceStuff/As_Head1"));
            HeadTextures.Add(contentManager.Load<Texture2D>("Textures/FaceStuff/As_Head2"));
            HeadTextures.Add(contentManager.Load<Texture2D>("Textures/FaceStuff/As_Head3"));
            HeadTextures.Add(contentManager.Load<Texture2D>("Textures/FaceStuff/As_Head4"));

            MunTextures = new List<Texture2D>();
            MunTextures.Add(contentManager.Load<Texture2D>("Textures/FaceStuff/As_Mun1"));
            MunTextures.Add(contentManager.Load<Texture2D>("Textures/FaceStuff/As_Mun2"));
            MunTextures.Add(contentManager.Load<Texture2D>("Textures/FaceStuff/As_Mun3"));
            MunTextures.Add(contentManager.Load<Texture2D>("Textures/FaceStuff/As_Mun4"));
        }

        /// <summary>
        /// Clears the accessory lists and the font and life references; LoadContent must run again
        /// before the next Draw.
        /// </summary>
        public static void UnloadContent()
        {
            font = null;
            lifeTexture = null;
            EyeTextures.Clear();
            HeadTextures.Clear();
            MunTextures.Clear();             
        }

        #endregion
        #region Handle Input

        /// <summary>
        /// Does nothing for the lead, whose moves come only from Reset copying the master list.
        /// </summary>
        public void HandleInput(InputState input, bool gameStarted, bool bobbyDone)
        {
            if (isBobby == true)
            {
                return;
            }

            if (active)
            {
                // Once play has started, moves are taken only after the lead has finished showing
                // the sequence (bobbyDone).
                if (hasSelectedColor && gameStarted)
                {
                    if (bobbyDone && active)
                    {
                        // Each button appends its move, A spin, B tilt right, X tilt left, Y jump,
                        // the same mapping Draw uses for the lead's glowing buttons; several
                        // presses in one frame are added in that order.
                        if (input.IsNewButtonPress(Buttons.A, playerIndex, out playerIndex))
                        {
                            movesList.Add(Action.spin);
                        }
                        if (input.IsNewButtonPress(Buttons.B, playerIndex, out playerIndex))
                        {
                            movesList.Add(Action.tiltRight);
                        }
                        if (input.IsNewButtonPress(Buttons.X, playerIndex, out playerIndex))
                        {
                            movesList.Add(Action.tiltLeft);
                        }
                        if (input.IsNewButtonPress(Buttons.Y, playerIndex, out playerIndex))
                        {
                            movesList.Add(Action.jump);
                        }
                    }
                }
                else
                {
                    // Picker and lobby state: the else-if chain takes at most one action per
                    // frame, checked in the order A, B, left, right, up, down.
                    if (input.IsNewButtonPress(Buttons.A, playerIndex, out playerIndex))
                    {
                        AudioManager.PlayCue(SoundType.SFX, "freeze_plock2");
                        // A toggles the choice, so a player who has already picked can press it
                        // again to reopen the picker before the game starts.
                        if (hasSelectedColor)
                        {
                            hasSelectedColor = false;
                        }
                        else
                        {
                            // The colour and gamer tag are read only when the choice is confirmed.
                            gamerTag = SaveLoadComponent.NameFromPlayer(playerIndex);
                            playerColor = Colors[colorSelectorIndex];
                            hasSelectedColor = true;
                        }
                    }
                    else if (input.IsNewButtonPress(Buttons.B, playerIndex, out playerIndex))
                    {
                        hasSelectedColor = false;
                        active = false;
                        finished = true;
                    }
                    else if (input.IsNewButtonPress(Buttons.LeftThumbstickLeft, playerIndex, out playerIndex) || input.IsNewButtonPress(Buttons.DPadLeft, playerIndex, out playerIndex))
                    {
                        // Left and right step by 2, one column of the two-row grid, clamped to the
                        // ends; e.g. index 8 pressed right gives min(9, 10) = 9.
                        colorSelectorIndex = Math.Max(0, (colorSelectorIndex - 2));
                        AudioManager.PlayCue(SoundType.SFX, "menu_change_selection");
                    }
                    else if (input.IsNewButtonPress(Buttons.LeftThumbstickRight, playerIndex, out playerIndex) || input.IsNewButtonPress(Buttons.DPadRight, playerIndex, out playerIndex))
                    {
                        // Clamped to the last palette entry, so the index never runs past Colors.
                        colorSelectorIndex = Math.Min(Colors.Length - 1, (colorSelectorIndex + 2));
                        AudioManager.PlayCue(SoundType.SFX, "menu_change_selection");
                    }
                    else if (input.IsNewButtonPress(Buttons.LeftThumbstickUp, playerIndex, out playerIndex) || input.IsNewButtonPress(Buttons.DPadUp, playerIndex, out playerIndex))
                    {
                        // Up and down step by 1, which moves between the rows of a column but can
                        // also cross columns; e.g. index 2 pressed up gives 1, the bottom of the
                        // first column.
                        colorSelectorIndex = Math.Max(0, (colorSelectorIndex - 1));
                        AudioManager.PlayCue(SoundType.SFX, "menu_change_selection");
                    }
                    else if (input.IsNewButtonPress(Buttons.LeftThumbstickDown, playerIndex, out playerIndex) || input.IsNewButtonPress(Buttons.DPadDown, playerIndex, out playerIndex))
                    {
                        colorSelectorIndex = Math.Min(Colors.Length - 1, (colorSelectorIndex + 1));
                        AudioManager.PlayCue(SoundType.SFX, "menu_change_selection");
                    }
                }
            }
            else
            {
                // Joining is possible only before the game starts; later, an inactive player
                // ignores input.
                if (!gameStarted)
                {
                    if (input.IsNewButtonPress(Buttons.A, playerIndex, out playerIndex))
                    {
                        active = true;
                        AudioManager.PlayCue(SoundType.SFX, "freeze_plock2");
                    }
                }
            }
        }

        #endregion
        #region Update

        /// <summary>
        /// Runs the move timeline only after a colour is chosen; masterList is the sequence every
        /// dancer is judged against.
        /// </summary>
        public void Update(float elapsedTime, List<Action> masterList)
        {
            // Vibration is set every frame, full strength while the timer is positive and off
            // otherwise, so the pad always stops once the time runs out. The lead shares player
            // One's index, so it leaves the pad alone.
            if (vibrate > 0f)
            {
                GamePad.SetVibration(playerIndex, 1f, 1f);
                vibrate -= elapsedTime;
            }
            else if (!isBobby)
            {
                GamePad.SetVibration(playerIndex, 0f, 0f);
            }
            //YOU HAVE SELECTED A COLOR??
            if (hasSelectedColor == true)
            {
                // Falling half of a move: actionAnim drops at 3 per second, so with the rising
                // half one move takes about two thirds of a second, and the next move is judged
                // only when it reaches 0.
                if (actionAnimOn == false)
                {
                    actionAnim = Math.Max(0, actionAnim - (elapsedTime * 3));

                    if (actionAnim == 0)
                    {
                        // A move is judged only when both the player and the master list have an
                        // entry at this position; otherwise the dancer idles and the
                        // level-complete check runs.
                        if (movesList.Count > moveListPosition && masterList.Count > moveListPosition)
                        {
                            // The lead's movesList is a copy of the master, so this comparison can
                            // fail only for players.
                            if (movesList[moveListPosition] != masterList[moveListPosition])
                            {
                                // Miss feedback: 0.4 s of rumble, a sound cue and the sad face.
                                vibrate = 0.4f;
                                AudioManager.PlayCue(SoundType.SFX, "aaa");
                                changeFace(Face.sad);

                                // Lives mode takes one life per miss. Any other mode ends the
                                // player on the first miss.
                                if (SaveLoadComponent.gameMode == GameMode.Lives)
                                {
                                    lifes--;
                                }
                                else
                                {
                                    lifes = 0;
                                }

                                // With no lives left the player drops out; otherwise the level
                                // stops for them and missed holds back the accessory reward in
                                // Reset.
                                if (lifes < 1)
                                {
                                    active = false;
                                }
                                else
                                {
                                    missed = true;
                                    finished = true;
                                }
                            }
                            else
                            {
                                if (active)
                                {
                                    // Only a matching move becomes the animated actionType, which
                                    // Draw and getAnimationValue read.
                                    actionType = movesList[moveListPosition];

                                    // Only players get a face change and sound here; the lead
                                    // keeps its face and shows moves through its glowing buttons.
                                    if (isBobby == false)
                                    {
                                        switch (actionType)
                                        {
                                            case Action.jump:
                                                changeFace(Face.jump);
                                                AudioManager.PlayCue(SoundType.SFX, "wii");
                                                break;
                                            case Action.spin:
                                                changeFace(Face.happy);
                                                AudioManager.PlayCue(SoundType.SFX, "wii");
                                                break;
                                            case Action.tiltLeft:
                                                changeFace(Face.left);
                                                break;
                                            case Action.tiltRight:
                                                changeFace(Face.right);
                                                break;
                                            case Action.none:
                                                changeFace(Face.none);
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }
                            }

                            // The position advances on both a match and a miss, and the rising
                            // animation starts again.
                            moveListPosition++;

                            actionAnim = 0.0f;
                            actionAnimOn = true;
                        }
                        else
                        {
                            // The level counts as completed only if at least one move was judged
                            // and every master move was consumed. The check for at least one move
                            // stops an empty master list from counting as a win. It is counted
                            // once, so the happy face plays through.
                            if (active && !finished && moveListPosition > 0 && moveListPosition == masterList.Count)// finished the level..
                            {
                                changeFace(Face.happy);
                                finished = true;
                            }

                            // Idle state: no action, and actionAnimOn stays false, so this branch
                            // runs again each frame until a new move can be judged.
                            actionType = Action.none;
                            actionAnim = 0.0f;
                            actionAnimOn = false;
                        }
                    }
                }
                else
                {
                    // Rising half of a move at 3 per second, e.g. about 0.33 s to reach 1, after
                    // which it switches to falling.
                    actionAnim = Math.Min(1.0f, actionAnim + (elapsedTime * 3));

                    if (actionAnim == 1)
                    {
                        actionAnimOn = false;
                    }
                }

                //FACE ANIMATION
                if (faceAnimOn)
                {
                    // The expression plays in at 6 per second, reaching its last tile in about
                    // 0.17 s.
                    faceAnim = Math.Min(faceAnim + (elapsedTime * 6), 1.0f);
                }
                else if (active && !finished && faceAnimWait == 1.0f)
                {
                    // Only an active, unfinished player returns to neutral after the hold, so a
                    // sad face after dropping out or a happy face after finishing stays on screen.
                    faceAnim = Math.Max(faceAnim - (elapsedTime * 6), 0.0f);

                    if (faceAnim == 0.0f)
                    {
                        playerFace = Face.none;
                    }
                }
                else
                {
                    // Hold phase: 2 per second, so an expression stays for about 0.5 s before
                    // playing out.
                    faceAnimWait = Math.Min(faceAnimWait + (elapsedTime * 2), 1.0f);
                }

                if (faceAnimOn && faceAnim == 1.0f)
                {
                    faceAnimOn = false;
                }

                //BOBBYS FACE IS ALWAYS DONE
                if (isBobby == true)
                {
                    // Forces the lead onto the last tile each frame, so its expression never
                    // animates in or out.
                    faceAnim = 1.0f;
                }

                //ONLY HAVE BLINK ON BASE AND HAPPY FACES
                if (playerFace == Face.none || playerFace == Face.happy)
                {
                    //BLINK YOUR EYES
                    blinkWait -= (elapsedTime) * 1;

                    // blinkWait starts at 0, so the first blink comes on the first frame with a
                    // neutral or happy face.
                    if (blinkWait < 0)
                    {
                        // Random.Next(10) gives 0 to 9, so 8 times in 10 the next blink waits 3 to
                        // 10 s and otherwise only 0.3 to 0.6 s.
                        if (RandomMath.Random.Next(10) > 1)
                        {
                            blinkWait = RandomMath.RandomBetween(3.0f, 10.0f);
                        }
                        else
                        {
                            blinkWait = RandomMath.RandomBetween(0.3f, 0.6f);
                        }
                        blinkLength = 1.0f;
                    }
                    if (blinkLength > 0f)
                    {
                        // Counts down only on faces that can blink, so a blink in progress freezes
                        // if the face changes.
                        blinkLength -= elapsedTime * 10;
                    }
                }
            }
        }

        /// <summary>
        /// Restarts the expression cycle: play in from tile 0, then hold, then play out, as run by
        /// Update.
        /// </summary>
        private void changeFace(Face newFace)
        {
            this.faceAnim = 0.0f;
            faceAnimOn = true;
            playerFace = newFace;
            this.faceAnimWait = 0.0f;

            // The lead skips the play-in and shows the last tile at once, the same as Update
            // forces each frame.
            if (isBobby == true)
            {
                faceAnim = 1.0f;
            }
        }


        #endregion

        #region Draw

        /// <summary>
        /// transitionPosition fades the figure from opaque at 0 to invisible at 1; the palette
        /// balls and the lead's glow ignore it.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, float elapsedTime, bool gameStarted, bool bobbyDone, float transitionPosition)
        {
            // Alpha for fixed-white sprites, e.g. transitionPosition 0.5 gives 255 * 0.5 = 127.5,
            // cast to 127.
            byte tempByte = (byte)(255*(1-transitionPosition));

            // Begins and ends its own batch, so the caller must not have one open;
            // NonPremultiplied lets the straight alpha in these colours fade the sprites.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            if (hasSelectedColor == true)
            {
                Color tempColor = new Color(playerColor.R, playerColor.G, playerColor.B, (byte)(playerColor.A*(1f-transitionPosition)));

                // Since && binds before ||, a player is dimmed to alpha 150 while the lead is
                // still showing the sequence, after finishing during play, or whenever inactive.
                if (isBobby == false && !bobbyDone || (isBobby == false && finished && gameStarted == true) || !active)
                {
                    tempColor = new Color(playerColor.R, playerColor.G, playerColor.B, (byte)(150f*(1f-transitionPosition)));
                }

                // A blink replaces the current face only for drawing; happy gets its own blink
                // texture and any other face uses the plain blink.
                Face faceToUse = playerFace;
                if (blinkLength > 0)
                {
                    if (playerFace == Face.happy)
                        faceToUse = Face.blinkSmile;
                    else
                        faceToUse = Face.blink;
                }

                // Spin squeezes the width to 1 - actionAnim, e.g. 0 at the peak of the move; the
                // jump offset rises to 50 px times zoom.
                Vector2 tempScale = new Vector2(1.0f - getAnimationValue(Action.spin), 1.0f) * SaveLoadComponent.zoomLevel;
                Vector2 tempJumpOffset = new Vector2(0, getAnimationValue(Action.jump)) * SaveLoadComponent.zoomLevel;

                // The reflection starts faceTileWidth (226 px before zoom) below the body centre.
                Vector2 tempShadowPosition = new Vector2(playerPosition.X, playerPosition.Y + (faceTileWidth*SaveLoadComponent.zoomLevel));
                Vector2 shadowCenter = playerCenter;
                Vector2 tempCenter = playerCenter;
                Vector2 tempPosition = playerPosition;

                Vector2 tempEyeMod = Vector2.Zero;
                Vector2 tempHeadMod = Vector2.Zero;
                //LEFT/RIGHT MOD
                if (actionType == Action.tiltLeft)
                {
                    // Tilting left moves the pivot to the body's bottom-left corner (origin 0,
                    // full height) and shifts the position by (-cx, +cy) so that the unrotated
                    // sprite stays put; the reflection pivots at its top-left corner, and the
                    // overlay origins move by the same half-size offsets.
                    tempEyeMod.X -= tempCenter.X; 
                    tempEyeMod.Y += tempCenter.Y;
                    tempHeadMod.X -= tempCenter.X; 
                    tempHeadMod.Y -= tempCenter.Y;

                    tempPosition.X -= tempCenter.X * SaveLoadComponent.zoomLevel;
                    tempPosition.Y += tempCenter.Y * SaveLoadComponent.zoomLevel;
                    tempShadowPosition.X -= tempCenter.X * SaveLoadComponent.zoomLevel;
                    tempShadowPosition.Y -= tempCenter.Y * SaveLoadComponent.zoomLevel;
                    tempCenter.X = 0f;
                    tempCenter.Y = tempCenter.Y * 2;
                    shadowCenter.X = 0f;
                    shadowCenter.Y = 0f;
                }
                else if (actionType == Action.tiltRight)
                {
                    // Mirror of the left tilt: the pivot moves to the bottom-right corner (origin
                    // width, height) and the reflection's to its top-right.
                    tempEyeMod.X += tempCenter.X; 
                    tempEyeMod.Y += tempCenter.Y;
                    tempHeadMod.X += tempCenter.X; 
                    tempHeadMod.Y -= tempCenter.Y;

                    tempPosition.X += tempCenter.X * SaveLoadComponent.zoomLevel;
                    tempPosition.Y += tempCenter.Y * SaveLoadComponent.zoomLevel;
                    tempShadowPosition.X += tempCenter.X * SaveLoadComponent.zoomLevel;
                    tempShadowPosition.Y -= tempCenter.Y * SaveLoadComponent.zoomLevel;
                    tempCenter.X = tempCenter.X * 2;
                    tempCenter.Y = tempCenter.Y * 2;
                    shadowCenter.X = shadowCenter.X * 2;
                    shadowCenter.Y = 0f;
                }

                //FIRST DRAW TOP OF BODY
                spriteBatch.Draw(bodyBaseTexture, tempPosition-tempJumpOffset, null, tempColor, getAnimationValue(Action.tilt), tempCenter, tempScale, SpriteEffects.None, 0.0f);
                
                //THEN DRAW FACE
                spriteBatch.Draw(faceTexture[(int)faceToUse], tempPosition-tempJumpOffset, 
                    new Rectangle?(getFaceRectangle(faceToUse, faceTileWidth)), new Color((byte)255, (byte)255, (byte)255, tempColor.A), getAnimationValue(Action.tilt), tempCenter, 
                    tempScale, SpriteEffects.None, 0.0f);

                // Accessories are centred on their own texture, so larger art stays centred over
                // the body, and the tilt offsets keep them on the same pivot.
                if (Eye >= 0)
                {
                    spriteBatch.Draw(EyeTextures[Eye], tempPosition - tempJumpOffset,
                        null, new Color((byte)255, (byte)255, (byte)255, tempColor.A), getAnimationValue(Action.tilt), new Vector2(EyeTextures[Eye].Width * 0.5f + tempEyeMod.X, EyeTextures[Eye].Height * 0.5f + tempEyeMod.Y), tempScale, SpriteEffects.None, 0.0f);
                }

                if (Head >= 0)
                {
                    spriteBatch.Draw(HeadTextures[Head], tempPosition - tempJumpOffset,
                        null, new Color((byte)255, (byte)255, (byte)255, tempColor.A), getAnimationValue(Action.tilt), new Vector2(HeadTextures[Head].Width * 0.5f + tempEyeMod.X, HeadTextures[Head].Height * 0.5f + tempEyeMod.Y), tempScale, SpriteEffects.None, 0.0f);
                }

                if (Mun >= 0)
                {
                    spriteBatch.Draw(MunTextures[Mun], tempPosition - tempJumpOffset,
                        null, new Color((byte)255, (byte)255, (byte)255, tempColor.A), getAnimationValue(Action.tilt), new Vector2(MunTextures[Mun].Width * 0.5f + tempEyeMod.X, MunTextures[Mun].Height * 0.5f + tempEyeMod.Y), tempScale, SpriteEffects.None, 0.0f);
                }

                // Rows of body and face shown in the reflection; getFaceRectangle takes the bottom
                // 205 of the 226 rows, starting at row 21.
                int reflectionHeight = 205;

                //THEN DRAW ANY EXTRAS ON BODY
                spriteBatch.Draw(bodyBaseTexture, tempShadowPosition + tempJumpOffset,
                    new Rectangle(0, faceTexture[(int)faceToUse].Height - reflectionHeight, bodyBaseTexture.Width, reflectionHeight), tempColor, -getAnimationValue(Action.tilt), shadowCenter, tempScale, SpriteEffects.FlipVertically, 0.0f);

                // Flipped vertically, pushed down by the jump offset instead of up, and rotated by
                // the negated tilt, so it mirrors the body.
                spriteBatch.Draw(faceTexture[(int)faceToUse], tempShadowPosition + tempJumpOffset,
                    new Rectangle?(getFaceRectangle(faceToUse, reflectionHeight)), new Color((byte)255, (byte)255, (byte)255, tempColor.A), -getAnimationValue(Action.tilt), shadowCenter,
                    tempScale, SpriteEffects.FlipVertically, 0.0f);

                if (Eye >= 0)
                {
                    // Takes the bottom rows of the overlay, adding half its extra height over the
                    // body to 205, e.g. an overlay 40 px taller than the body gives 205 + 20 = 225
                    // rows.
                    spriteBatch.Draw(EyeTextures[Eye], new Vector2(tempShadowPosition.X, tempShadowPosition.Y+tempJumpOffset.Y),
                        new Rectangle(0, EyeTextures[Eye].Height - (int)(reflectionHeight + ((EyeTextures[Eye].Height - (bodyBaseTexture.Height)) * 0.5f)), EyeTextures[Eye].Width, (int)(reflectionHeight + (EyeTextures[Eye].Height - (bodyBaseTexture.Height)) * 0.5f)),
                        new Color((byte)255, (byte)255, (byte)255, tempColor.A), -getAnimationValue(Action.tilt), 
                        new Vector2(EyeTextures[Eye].Width * 0.5f +tempHeadMod.X, EyeTextures[Eye].Height * 0.5f +tempHeadMod.Y), tempScale, SpriteEffects.FlipVertically, 0.0f);
                }

                if (Head >= 0)
                {
                    spriteBatch.Draw(HeadTextures[Head], new Vector2(tempShadowPosition.X, tempShadowPosition.Y + tempJumpOffset.Y),
                        new Rectangle(0, HeadTextures[Head].Height - (int)(reflectionHeight + ((HeadTextures[Head].Height - (bodyBaseTexture.Height)) * 0.5f)), HeadTextures[Head].Width, (int)(reflectionHeight + (HeadTextures[Head].Height - (bodyBaseTexture.Height)) * 0.5f)),
                        new Color((byte)255, (byte)255, (byte)255, tempColor.A), -getAnimationValue(Action.tilt), 
                        new Vector2(HeadTextures[Head].Width * 0.5f + tempHeadMod.X, HeadTextures[Head].Height * 0.5f +tempHeadMod.Y), tempScale, SpriteEffects.FlipVertically, 0.0f);
                }

                if (Mun >= 0)
                {
                    spriteBatch.Draw(MunTextures[Mun], new Vector2(tempShadowPosition.X, tempShadowPosition.Y + tempJumpOffset.Y),
                        new Rectangle(0, MunTextures[Mun].Height - (int)(reflectionHeight + ((MunTextures[Mun].Height - (bodyBaseTexture.Height)) * 0.5f)), MunTextures[Mun].Width, (int)(reflectionHeight + (MunTextures[Mun].Height - (bodyBaseTexture.Height)) * 0.5f)),
                        new Color((byte)255, (byte)255, (byte)255, tempColor.A), -getAnimationValue(Action.tilt), 
                        new Vector2(MunTextures[Mun].Width * 0.5f + tempHeadMod.X, MunTextures[Mun].Height * 0.5f + tempHeadMod.Y), tempScale, SpriteEffects.FlipVertically, 0.0f);
                }

                //THEN DRAW SHADOW
                Vector2 tempShadowOffset = new Vector2(playerPosition.X, playerPosition.Y + (faceTileWidth * SaveLoadComponent.zoomLevel));
                // The shadow never tilts, scales with the spin or fades, and is drawn at the
                // reflection's base point with its origin at half the body height.
                spriteBatch.Draw(shadowTexture, tempShadowOffset, null, Color.White, 0f, new Vector2(shadowTexture.Width * 0.5f, bodyBaseTexture.Height*0.5f), SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
            
                //THEN MOVEMENT IF BOBBY
                if (isBobby == true)
                {
                    // The lead's four button hints are faint (alpha 50) before play and stronger
                    // (100) after; the glow becomes opaque white once play starts.
                    Color tempButtonColor = new Color((byte)255, (byte)255, (byte)255, (byte)(50f*(1f-transitionPosition)));
                    Color tempGlowColor = tempButtonColor;

                    if (gameStarted == true)
                    {
                        tempButtonColor = new Color((byte)255, (byte)255, (byte)255, (byte)(100f*(1f-transitionPosition)));
                        tempGlowColor = Color.White;
                    }
                    // Buttons sit 250 px times zoom from the lead: A below, B right, Y above and X
                    // left.
                    Vector2 tempButtonPosition = playerPosition + new Vector2(0.0f * SaveLoadComponent.zoomLevel, 250.0f * SaveLoadComponent.zoomLevel);
                    Vector2 tempButtonPosition2 = playerPosition + new Vector2(250.0f * SaveLoadComponent.zoomLevel, 0.0f);
                    Vector2 tempButtonPosition3 = playerPosition + new Vector2(0.0f * SaveLoadComponent.zoomLevel, -250.0f * SaveLoadComponent.zoomLevel);
                    Vector2 tempButtonPosition4 = playerPosition + new Vector2(-250.0f * SaveLoadComponent.zoomLevel, 0.0f);

                    spriteBatch.Draw(aTexture, tempButtonPosition, null, tempButtonColor, 0.0f, new Vector2(aTexture.Width, aTexture.Height) * 0.5f, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(bTexture, tempButtonPosition2, null, tempButtonColor, 0.0f, new Vector2(aTexture.Width, aTexture.Height) * 0.5f, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(yTexture, tempButtonPosition3, null, tempButtonColor, 0.0f, new Vector2(aTexture.Width, aTexture.Height) * 0.5f, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(xTexture, tempButtonPosition4, null, tempButtonColor, 0.0f, new Vector2(aTexture.Width, aTexture.Height) * 0.5f, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);

                    // The glow appears once the move is past 10% of its animation, on the button
                    // that HandleInput maps to that action.
                    if (actionAnim > 0.1)
                    {
                        switch (actionType)
                        {
                            case Action.spin:
                                spriteBatch.Draw(agTexture, tempButtonPosition, null, tempGlowColor, 0.0f, new Vector2(agTexture.Width, agTexture.Height) * 0.5f, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
                                break;
                            case Action.jump:
                                spriteBatch.Draw(ygTexture, tempButtonPosition3, null, tempGlowColor, 0.0f, new Vector2(agTexture.Width, agTexture.Height) * 0.5f, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
                                break;
                            case Action.tiltLeft:
                                spriteBatch.Draw(xgTexture, tempButtonPosition4, null, tempGlowColor, 0.0f, new Vector2(agTexture.Width, agTexture.Height) * 0.5f, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
                                break;
                            case Action.tiltRight:
                                spriteBatch.Draw(bgTexture, tempButtonPosition2, null, tempGlowColor, 0.0f, new Vector2(agTexture.Width, agTexture.Height) * 0.5f, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
                                break;
                            default:
                                break;
                        }
                    }
                }
                // Lifes
                else if (SaveLoadComponent.gameMode == GameMode.Lives)
                {
                    // Life icons start 60 px left of centre and step 60 px right, so three lives
                    // sit at -60, 0 and +60, centred under the player.
                    Vector2 lifePos = playerPosition;
                    lifePos.X -= 60f * SaveLoadComponent.zoomLevel;
                    lifePos.Y += 220f * SaveLoadComponent.zoomLevel;

                    // draw all lifes left
                    for (int i = 0; i < lifes; i++)
                    {
                        spriteBatch.Draw(lifeTexture, lifePos, null,
                            new Color((byte)255, (byte)255, (byte)255, tempByte), 0f,
                            new Vector2(lifeTexture.Width * 0.5f, lifeTexture.Height * 0.5f),
                            SaveLoadComponent.zoomLevel, SpriteEffects.None, 0f);

                        lifePos.X += (60f * SaveLoadComponent.zoomLevel);
                    }
                }
            }
            else
            {
                if (active == true)
                {
                    // Top-left corner that centres the picker box on the player's seat.
                    Vector2 tempButtonPosition = new Vector2(playerPosition.X - colorBox.Width * 0.5f * SaveLoadComponent.zoomLevel, playerPosition.Y - colorBox.Height * 0.5f * SaveLoadComponent.zoomLevel);

                    spriteBatch.Draw(colorBox, tempButtonPosition, null, new Color((byte)255, (byte)255, (byte)255, tempByte), 0.0f, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);

                    for (int i = 0; i < Colors.Length; i++)
                    {

                        // Ball i goes in column i / 2 and row i % 2, e.g. index 5 is column 2, row
                        // 1 at (30 + 160, 30 + 100) times zoom from the box corner.
                        Vector2 tempColorPosition = new Vector2(tempButtonPosition.X + (30f * SaveLoadComponent.zoomLevel) + (i / 2) * (80f * SaveLoadComponent.zoomLevel), tempButtonPosition.Y + (30f * SaveLoadComponent.zoomLevel) + (i % 2) * (100f * SaveLoadComponent.zoomLevel));

                        // The selection ring layer is drawn only under the current colour, before
                        // the ball itself.
                        if (colorSelectorIndex == i)
                        {
                            spriteBatch.Draw(colorBall_l1, tempColorPosition, null, new Color((byte)255, (byte)255, (byte)255, tempByte), 0.0f, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
                        }

                        // The tinted ball layer uses the palette colour's own alpha, not the
                        // transition fade.
                        spriteBatch.Draw(colorBall_l2, tempColorPosition, null, Colors[i], 0.0f, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
                        spriteBatch.Draw(colorBall_l3, tempColorPosition, null, new Color((byte)255, (byte)255, (byte)255, tempByte), 0.0f, Vector2.Zero, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
                    }
                }
                else
                {
                    if (gameStarted == false)
                    {
                        // Chooses the prompt text from the sign-in check for this pad's index.
                        string tempString = "Join";
                        if (SaveLoadComponent.IsPlayerSignedIn(playerIndex) == false)
                        {
                            tempString = "Sign In";
                        }

                        // Rotated by getAnimationValue(Action.tilt), which is 0 unless a tilt is
                        // the current action.
                        spriteBatch.Draw(aTexture, playerPosition, null, new Color((byte)255, (byte)255, (byte)255, tempByte), getAnimationValue(Action.tilt), new Vector2(aTexture.Width, aTexture.Height) * 0.5f, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);

                        spriteBatch.DrawString(font, tempString, playerPosition + new Vector2(0, 70.0f * SaveLoadComponent.zoomLevel), new Color((byte)255, (byte)255, (byte)255, tempByte), 0f, font.MeasureString(tempString) * 0.5f, SaveLoadComponent.zoomLevel, SpriteEffects.None, 0.0f);
                    }
                }
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Picks the tile for the current faceAnim and keeps only its bottom maxHeight rows, capped
        /// at one full tile.
        /// </summary>
        private Rectangle getFaceRectangle(Face face, int maxHeight)
        {
            // Index of the last tile in the strip, e.g. a 1130 px wide strip has 5 tiles and gives
            // 4.
            int tempFrame = (faceTexture[(int)face].Width / faceTileWidth) - 1;
            // Convert.ToInt16 rounds to the nearest integer rather than truncating, e.g. faceAnim
            // 0.6 with last index 4 gives 2.4, so tile 2 at x 452.
            int tempX = Convert.ToInt16(faceAnim * tempFrame);

            return new Rectangle(tempX * faceTileWidth, faceTileWidth - Math.Min(faceTileWidth, maxHeight), faceTileWidth, Math.Min(faceTileWidth, maxHeight));
        }

        /// <summary>
        /// Returns the current action's offset only when asked for that action; a tilt query
        /// matches either tilt direction, and anything else gives 0.
        /// </summary>
        private float getAnimationValue(Action positionType)
        {
            // Results scale with actionAnim: up to 50 px for a jump, -0.5 or +0.5 rad for a tilt,
            // and 0 to 1 for a spin, which Draw uses as width loss.
            if (actionType == positionType || ((actionType == Action.tiltLeft || actionType == Action.tiltRight) && positionType == Action.tilt))
            {
                if (actionType == Action.none)
                {
                    return 0f;
                }
                else if (actionType == Action.jump)
                {     
                    return (maxJump * actionAnim);
                }
                else if (actionType == Action.tiltLeft)
                {
                    return (-(maxTilt * actionAnim));
                }
                else if (actionType == Action.tiltRight)
                {
                    return (maxTilt * actionAnim);
                }
                else if (actionType == Action.spin)
                {
                    return (actionAnim);
                }
            }

            return 0f;
        }

        #endregion


        /// <summary>
        /// Starts a level: clears entered moves and progress and marks the dancer unfinished, so
        /// Update judges from the first master move again.
        /// </summary>
        public void Reset( List<Action> masterList, int currentLevel)
        {
            level = currentLevel;
            movesList.Clear();
            moveListPosition = 0;
            finished = false;

            if (isBobby == true)
            {
                // The lead gets a full copy of the master list, so it always matches and plays the
                // sequence back.
                movesList.AddRange(masterList.GetRange(0, masterList.Count));
                changeFace(Face.happy);
            }
            else
            {
                changeFace(Face.none);

                // Level 0 removes any accessories won earlier.
                if (level == 0)
                {
                    Mun = -1;
                    Eye = -1;
                    Head = -1;
                }

                // An accessory is given at levels 11, 21 and 31 only if the previous level was not
                // lost by a miss; Next(0, 4) picks 0 to 3.
                if (!missed)
                {
                    if (level == 11)
                    {
                        Mun = RandomMath.Random.Next(0, 4);

                        for (int i = 0; i < 100; i++)
                        {
                            // 100 smoke puffs in a 10 by 10 grid spaced 22.6 px times zoom, one
                            // tile width across; column i % 10 and row i / 10 give offsets from
                            // +113 to -90.4 px at zoom 1.
                            DancingGame.explosionSmokeParticles.AddParticle(new Vector3(playerPosition.X + (5 - (i % 10)) * (22.6f * SaveLoadComponent.zoomLevel), playerPosition.Y + (5 - (i / 10)) * (22.6f * SaveLoadComponent.zoomLevel), 0), Vector3.Zero);
                        }
                    }
                    else if (level == 21)
                    {
                        Eye = RandomMath.Random.Next(0, 4);

                        for (int i = 0; i < 100; i++)
                        {
                            DancingGame.explosionSmokeParticles.AddParticle(new Vector3(playerPosition.X + (5 - (i % 10)) * (22.6f * SaveLoadComponent.zoomLevel), playerPosition.Y + (5 - (i / 10)) * (22.6f * SaveLoadComponent.zoomLevel), 0), Vector3.Zero);
                        }
                    }
                    else if (level == 31)
                    {
                        Head = RandomMath.Random.Next(0, 4);

                        for (int i = 0; i < 100; i++)
                        {
                            DancingGame.explosionSmokeParticles.AddParticle(new Vector3(playerPosition.X + (5 - (i % 10)) * (22.6f * SaveLoadComponent.zoomLevel), playerPosition.Y + (5 - (i / 10)) * (22.6f * SaveLoadComponent.zoomLevel), 0), Vector3.Zero);
                        }
                    }
                }
            }

            // Cleared here, so a miss holds back a reward for one level only.
            missed = false;
        }
    }
}
