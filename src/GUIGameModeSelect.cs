/*
 * Runs a two-phase lobby screen with Unity's immediate-mode GUI: each player first picks a team,
 * then, after the server advances the phase, a game mode, and finally the server starts the next
 * scene. Every OnGUI frame scales drawing from the native layout size, lists every player's
 * current choice from the shared playerConnectionInfo, then draws the controls for the active
 * phase. Local choices are never written straight into a player node. They are broadcast as
 * buffered RPCs, and each peer's RPC handler stores them into that player's node, where the list
 * drawing reads them back. The team and mode slide shows share one timer field,
 * nextScreenChangeTime.
 */
using UnityEngine;

public class GUIGameModeSelect : MonoBehaviour
{
    /// <summary>
    /// Per-player record of the chosen team and mode. The RPC handlers fill it in, and
    /// DrawDecisionOfOtherPlayers reads it for every node.
    /// </summary>
    public struct PlayerDecisionInfo
    {
        public NetworkPlayer networkPlayer;
        public Team currentSelectedTeam;
        public bool teamSelectionReady;

        public GameMode currentSelectedMode;

        public bool modeSelectionReady;

        /// <summary>
        /// Starts a record with no team, no mode and neither ready flag set.
        /// </summary>
        public PlayerDecisionInfo(NetworkPlayer networkPlayer)
        {
            this.networkPlayer = networkPlayer;
            this.currentSelectedTeam = Team.None;
            this.teamSelectionReady = false;
            this.currentSelectedMode = GameMode.None;
            this.modeSelectionReady = false;
        }
    }

    public GUISkin guiSkin;
    /// <summary>
    /// Instruction labels are sized from text length times this width, so a 20-character text at
    /// width 10 gets a 200-unit label.
    /// </summary>
    public int textCharacterWidth;
    public int textCharacterHeight;

    public Team currentTeam;
    public Texture2D redTeamIconTexture;
    public Texture2D blueTeamIconTexture;
    public Texture2D redTeamGrayIconTexture;
    public Texture2D blueTeamGrayIconTexture;

    public Vector2 teamIconTextureSize;
    public Vector2 teamIconPosition;

    public string teamSelectInstructionText;
    public Vector2 teamSelectInstructionTextPosition;

    public string teamSelectReadyButtonText;
    public Vector2 teamSelectReadyButtonPosition;

    public GameMode currentGameMode;
    public Texture2D[] gameModeTextures;
    public Texture2D[] gameActiveModeTextures;
    public Vector2 modeIconTextureSize;
    public Vector2 modeIconPosition;

    public string modeSelectInstructionText;
    public Vector2 modeSelectInstructionTextPosition;

    public string modeSelectReadyButtonText;
    public Vector2 modeSelectReadyButtonPosition;


    NetworkPlayerConnectionInfo playerConnectionInfo;

    /// <summary>
    /// Starts true and is set false only by RPC_SetToModeSelectPhase. It chooses which controls
    /// OnGUI draws and whether new players may join.
    /// </summary>
    bool isTeamDecisionPhase = true;

    bool isLocalPlayerTeamDecisionReady = false;

    bool isLocalPlayerModeDecisionReady = false;

    public Vector2 teamDecisionGroupLocation;
    public Vector2 teamDecisionGroupSize;
    public Vector2 teamBoxSize;
    public Vector2 undecidedTeamBoxSize;
    public Vector2 undecidedTeamBoxLocation;
    public Vector2 blueTeamBoxLocation;
    public Vector2 redTeamBoxLocation;
    public Vector2 teamIconOffset;

    public Vector2 serverTeamsReadyButtonPosition;
    public Vector2 serverTeamsReadyButtonSize;

    public Vector2 serverStartGameButtonPosition;
    public Vector2 serverStartGameButtonSize;

    public Vector2 instructionScreenPosition;
    public Vector2 instructionScreenSize;
    public Texture2D[] fpsInstructionScreens;
    public Texture2D[] racerInstructionScreens;
    public Texture2D[] puzzleInstructionScreens;
    /// <summary>
    /// Slide index into whichever mode's instruction array is current. It is returned to 0 whenever
    /// the local mode changes.
    /// </summary>
    int currentInstructionScreenIndex = 0;

    public float instructionScreenScrollSpeed = 3f;
    /// <summary>
    /// Shared deadline for automatic slide advance in both the team-phase and mode-phase slide
    /// shows.
    /// </summary>
    float nextScreenChangeTime = 0;
    public float instructionScrollPause;
    public Texture2D instructionScrollLeftButton;
    public Texture2D instructionScrollRightButton;
    public Vector2 instructionScrollButtonSize;
    public Vector2 instructionScrollButtonLeftPos;
    public Vector2 instructionScrollButtonRightPos;

    public Vector2 displayScreenSize;
    public Vector2 displayScreenPosition;
    public Texture2D fpsDisplayScreenRed;
    public Texture2D racerDisplayScreenRed;
    public Texture2D puzzleDisplayScreenRed;
    public Texture2D fpsDisplayScreenBlue;
    public Texture2D racerDisplayScreenBlue;
    public Texture2D puzzleDisplayScreenBlue;


    public Texture2D fpsCircleIcon;
    public Texture2D racerCircleIcon;
    public Texture2D puzzleCircleIcon;
    public Vector2 circleIconSize;
    public Vector2 circleIconOffset;

    public Vector2 redTeamModeCircleStartPos;
    public Vector2 blueTeamModeCircleStartPos;
    public Vector2 undecidedTeamListStartPos;

    public Texture2D[] teamSelectScreenInstructions;
    public Vector2 teamSelectScreenInstructionPosition;
    public Vector2 teamSelectScreenInstructionSize;

    public Vector2 teamSelectScreenInstructionScrollButtonLeftPos;
    public Vector2 teamSelectScreenInstructionScrollButtonRightPos;
    int currentTeamSelectScreenInstructionSlide = 0;

    /// <summary>
    /// When true, OnGUI draws only the background and a loading label.
    /// </summary>
    public bool isLoading = false;

    /// <summary>
    /// Set once every listed player has a mode on the server. No shown code clears it again.
    /// </summary>
    bool showServerButton = false;

    // Use this for initialization
    void Awake()
    {
        // Every player node, and so every decision drawn or updated here, is looked up through
        // this object.
        playerConnectionInfo = HelperFunctions.FindObjectOfType<NetworkPlayerConnectionInfo>();

        if (playerConnectionInfo == null)
        {
            print("help!");
        }
       
        // Uses playerConnectionInfo, so it has to run after the lookup above.
        ResetTeamAndModeToNone();

        // The first slide stays up for a full scroll interval before advancing.
        nextScreenChangeTime = Time.time + instructionScreenScrollSpeed;
    }

    /// <summary>
    /// Sets the local player's team and mode to None, and broadcasts them only when its node
    /// still holds a non-None value.
    /// </summary>
    public void ResetTeamAndModeToNone()
    {
        currentTeam = Team.None;
        currentGameMode = GameMode.None;
        NetworkPlayerNode theNode = playerConnectionInfo.GetNetworkPlayerNode(Network.player);

        // If the local player has no node yet, only the local fields are cleared and nothing is
        // broadcast.
        if (theNode != null)
        {
            if (theNode.GetTeam() != Team.None)
            {
                OnTeamSelectionChanged();
            }

            if (theNode.GetGameMode() != GameMode.None)
            {
                // This also resets the mode slide show to its first slide and restarts its timer.
                OnModeSelectionChanged();
            }
        }
    }

    

    void OnGUI()
    {
        GUI.skin = guiSkin;

        // Layout is authored at the native size and stretched to the window. For example, a
        // 1920x1080 window gives a scale of 1.5 by 1.0546875.
        Vector3 scale = new Vector3(Screen.width / GUIGlobals.nativeHorizontalResolution, Screen.height / GUIGlobals.nativeVerticalResolution, 1);

        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, scale);

        Rect fullScreenRect = new Rect(0, 0, GUIGlobals.nativeHorizontalResolution, GUIGlobals.nativeVerticalResolution);

        // Drawn first so that every later control paints over the background.
        GUI.Label(fullScreenRect, "", "backgroundStyle");

        if (!isLoading)
        {
            // The player list is drawn in both phases. This call also sets showServerButton.
            DrawDecisionOfOtherPlayers();

            if (isTeamDecisionPhase)
            {
                DrawTeamDecisionGUI();
            }
            else
            {
                DrawModeDecisionGUI();
                DrawTeamDecisionGUIDuringModeSelection();
            }


            if (showServerButton)
            {
                GUI.enabled = true;

                Rect startGameButton = new Rect(serverStartGameButtonPosition.x, serverStartGameButtonPosition.y, serverStartGameButtonSize.x, serverStartGameButtonSize.y);

                if (GUI.Button(startGameButton, "", "startTheGameButton"))
                {
                    // Sent unbuffered to all connected peers, so each one, including the server,
                    // loads the next scene.
                    networkView.RPC("RPC_SetToGameStart", RPCMode.All);
                }
            }
        }
        else
        {
            // These coordinates are in native layout units because GUI.matrix is already scaled.
            Rect loadingMessageRect = new Rect(500, 500, 200, 50);

            GUI.Label(loadingMessageRect, "loading ... ");
        }
    }

    /// <summary>
    /// Joining is allowed only while teams are still being picked. After the server moves to mode
    /// selection this returns false.
    /// </summary>
    public bool CanPlayerJoinGame()
    {
        return isTeamDecisionPhase;
    }

    void DrawModeDecisionGUI()
    {
        Rect modeInstructionRect = new Rect(modeSelectInstructionTextPosition.x, modeSelectInstructionTextPosition.y,
            modeSelectInstructionText.Length * textCharacterWidth, textCharacterHeight);

        GUI.Label(modeInstructionRect, modeSelectInstructionText);

        // Icon x stands for the GameMode whose underlying value is x. Icons sit side by side, so
        // with 100-wide icons they start at offsets 0, 100 and 200 from modeIconPosition.x.
        for (int x = 0; x < 3; ++x)
        {
            Rect modeSelectionRect = new Rect(modeIconPosition.x + (modeIconTextureSize.x * x), modeIconPosition.y,
                modeIconTextureSize.x, modeIconTextureSize.y);

            if (currentGameMode == (GameMode)x)
            {
                // The chosen mode shows its active texture as a label, so clicking it again sends
                // nothing.
                GUI.Label(modeSelectionRect, gameActiveModeTextures[x]);
            }
            else
            {
                // Button styles are looked up by name per mode, for example "ModeSelectButton1".
                if (GUI.Button(modeSelectionRect, "", "ModeSelectButton" + x))
                {
                    currentGameMode = (GameMode)System.Enum.ToObject(typeof(GameMode), x);
                    // Any new choice clears readiness before the change is broadcast.
                    isLocalPlayerModeDecisionReady = false;
                    OnModeSelectionChanged();
                }
            }
        }

        GUI.enabled = currentGameMode != GameMode.None;

        GUI.enabled = true;

        DrawModeInstructionSlides();
        DrawDisplayScreens();
    }


    /// <summary>
    /// Shows the chosen mode's screen in the local team's color. Any team other than Red gets the
    /// blue variant, and with no mode chosen nothing is drawn.
    /// </summary>
    void DrawDisplayScreens()
    {
        Texture2D currentScreen = null;

        switch (currentGameMode)
        {
            case GameMode.FPS:

                if (currentTeam == Team.Red)
                {
                    currentScreen = fpsDisplayScreenRed;
                }
                else
                {
                    currentScreen = fpsDisplayScreenBlue;
                }
                
                break;
            case GameMode.Racer:

                if (currentTeam == Team.Red)
                {
                    currentScreen = racerDisplayScreenRed;
                }
                else
                {
                    currentScreen = racerDisplayScreenBlue;
                }
                
                break;
            case GameMode.Puzzle:

                if (currentTeam == Team.Red)
                {
                    currentScreen = puzzleDisplayScreenRed;
                }
                else
                {
                    currentScreen = puzzleDisplayScreenBlue;
                }
                
                break;
        }

        if (currentScreen != null)
        {
            Rect displayScreenRect = new Rect(displayScreenPosition.x, displayScreenPosition.y, displayScreenSize.x, displayScreenSize.y);

            GUI.Label(displayScreenRect, currentScreen);
        }
    }

    /// <summary>
    /// Rotating team-phase help slides with manual arrows. teamSelectScreenInstructions needs at
    /// least one texture.
    /// </summary>
    void DrawTeamSelectScreenInstructionSlides()
    {
        Rect instructionScreenRect = new Rect(teamSelectScreenInstructionPosition.x, teamSelectScreenInstructionPosition.y,
        teamSelectScreenInstructionSize.x, teamSelectScreenInstructionSize.y);

        // The timer below can push the index one past the end after it has been drawn. This wraps
        // it back to 0 on the next frame. For example, with 3 slides, index 2 becomes 3 and is
        // then reset to 0.
        if (currentTeamSelectScreenInstructionSlide >= teamSelectScreenInstructions.Length)
        {
            currentTeamSelectScreenInstructionSlide = 0;
        }

        GUI.Label(instructionScreenRect, teamSelectScreenInstructions[currentTeamSelectScreenInstructionSlide]);

        if (Time.time > nextScreenChangeTime)
        {
            currentTeamSelectScreenInstructionSlide++;
            nextScreenChangeTime = Time.time + instructionScreenScrollSpeed;
        }

        //scroll left
        Rect scrollLeftInstructionsButton = new Rect(teamSelectScreenInstructionScrollButtonLeftPos.x, teamSelectScreenInstructionScrollButtonLeftPos.y,
            instructionScrollButtonSize.x, instructionScrollButtonSize.y);

        if (GUI.Button(scrollLeftInstructionsButton, "", "leftArrowButton"))
        {
            currentTeamSelectScreenInstructionSlide--;
            // After a manual step, the next automatic advance waits instructionScrollPause seconds
            // instead of the normal interval.
            nextScreenChangeTime = Time.time + instructionScrollPause;

            // Stepping left from the first slide wraps to the last one.
            if (currentTeamSelectScreenInstructionSlide < 0)
            {
                currentTeamSelectScreenInstructionSlide = teamSelectScreenInstructions.Length - 1;
            }
        }

        //scroll right
        Rect scrollRightInstructionsButton = new Rect(teamSelectScreenInstructionScrollButtonRightPos.x, teamSelectScreenInstructionScrollButtonRightPos.y,
            instructionScrollButtonSize.x, instructionScrollButtonSize.y);

        if (GUI.Button(scrollRightInstructionsButton, "", "rightArrowButton"))
        {
            currentTeamSelectScreenInstructionSlide++;
            nextScreenChangeTime = Time.time + instructionScrollPause;

            // Stepping right from the last slide wraps to the first one.
            if (currentTeamSelectScreenInstructionSlide >= teamSelectScreenInstructions.Length)
            {
                currentTeamSelectScreenInstructionSlide = 0;
            }
        }
    }
    //selected a game mode
    //display screens and buttons

    void DrawModeInstructionSlides()
    {
        // Nothing is drawn until a mode is chosen, and each mode has its own slide array. The
        // chosen mode's array needs at least one texture.
        if (currentGameMode != GameMode.None)
        {
            Texture2D[] currentInstructionScreens = null;

            switch (currentGameMode)
            {
                case GameMode.FPS:
                    currentInstructionScreens = fpsInstructionScreens;
                    break;
                case GameMode.Racer:
                    currentInstructionScreens = racerInstructionScreens;
                    break;
                case GameMode.Puzzle:
                    currentInstructionScreens = puzzleInstructionScreens;
                    break;
            }

            Rect instructionScreenRect = new Rect(instructionScreenPosition.x, instructionScreenPosition.y,
            instructionScreenSize.x, instructionScreenSize.y);

            // Wraps an index left past the end by the timer, or by a mode switch to a shorter
            // array.
            if (currentInstructionScreenIndex >= currentInstructionScreens.Length)
            {
                currentInstructionScreenIndex = 0;
            }

            GUI.Label(instructionScreenRect, currentInstructionScreens[currentInstructionScreenIndex]);

            // Uses the same deadline as the team slides, which RPC_SetToModeSelectPhase and
            // OnModeSelectionChanged reset.
            if (Time.time > nextScreenChangeTime)
            {
                currentInstructionScreenIndex++;
                nextScreenChangeTime = Time.time + instructionScreenScrollSpeed;
            }


            //scroll left
            Rect scrollLeftInstructionsButton = new Rect(instructionScrollButtonLeftPos.x, instructionScrollButtonLeftPos.y,
                instructionScrollButtonSize.x, instructionScrollButtonSize.y);

            if (GUI.Button(scrollLeftInstructionsButton, "", "leftArrowButton"))
            {
                currentInstructionScreenIndex--;
                // Holds the manually chosen slide for instructionScrollPause seconds before
                // auto-advance resumes.
                nextScreenChangeTime = Time.time + instructionScrollPause;

                if (currentInstructionScreenIndex < 0)
                {
                    currentInstructionScreenIndex = currentInstructionScreens.Length - 1;
                }
            }

            //scroll right
            Rect scrollRightInstructionsButton = new Rect(instructionScrollButtonRightPos.x, instructionScrollButtonRightPos.y,
                instructionScrollButtonSize.x, instructionScrollButtonSize.y);

            if (GUI.Button(scrollRightInstructionsButton, "", "rightArrowButton"))
            {
                currentInstructionScreenIndex++;
                nextScreenChangeTime = Time.time + instructionScrollPause;

                if (currentInstructionScreenIndex >= currentInstructionScreens.Length)
                {
                    currentInstructionScreenIndex = 0;
                }
            }
        }
    }

    /// <summary>
    /// Team-phase controls: the chosen team is shown as a static icon and the other as a clickable
    /// button.
    /// </summary>
    void DrawTeamDecisionGUI()
    {
        Rect instructionRect = new Rect(teamSelectInstructionTextPosition.x, teamSelectInstructionTextPosition.y,
            teamSelectInstructionText.Length*textCharacterWidth, textCharacterHeight);

        GUI.Label(instructionRect, teamSelectInstructionText);
        
        Rect blueTeamButtonRect = new Rect(teamIconPosition.x, teamIconPosition.y, teamIconTextureSize.x, teamIconTextureSize.y);
        // The red icon sits diagonally past the blue one. For example, position (100,200), size
        // (64,64) and offset (10,0) put red at (174,264).
        Rect redTeamButtonRect = new Rect(teamIconPosition.x + teamIconTextureSize.x + teamIconOffset.x, teamIconPosition.y + teamIconTextureSize.y + teamIconOffset.y, 
            teamIconTextureSize.x, teamIconTextureSize.y);

        if (currentTeam == Team.Red) {
            GUI.Label(redTeamButtonRect, redTeamIconTexture);
        }
        else {
            if (GUI.Button(redTeamButtonRect, "", "redTeamIconNotSelected")) {
                currentTeam = Team.Red;
                // Switching teams clears readiness before the new team is broadcast.
                isLocalPlayerTeamDecisionReady = false;
                OnTeamSelectionChanged();
            }
        }

        if (currentTeam == Team.Blue) {
            GUI.Label(blueTeamButtonRect, blueTeamIconTexture);
        }
        else {
            if (GUI.Button(blueTeamButtonRect, "", "blueTeamIconNotSelected")) {
                currentTeam = Team.Blue;
                isLocalPlayerTeamDecisionReady = false;
                OnTeamSelectionChanged();
            }
        }

        GUI.enabled = currentTeam != Team.None;

        GUI.enabled = true;

        // Drawn last so the slides share the frame with the team icons.
        DrawTeamSelectScreenInstructionSlides();
        
    }

    /// <summary>
    /// Called on every local mode change, and from ResetTeamAndModeToNone. It restarts the slide
    /// show for the new mode, then broadcasts.
    /// </summary>
    void OnModeSelectionChanged() {
        currentInstructionScreenIndex = 0;
        nextScreenChangeTime = Time.time + instructionScreenScrollSpeed;

        // Buffered so that players who connect later also receive this choice. The mode is sent as
        // an int and converted back on receipt.
        networkView.RPC("RPCUpdateModeSelection", RPCMode.AllBuffered, Network.player, (int)currentGameMode, isLocalPlayerModeDecisionReady);
    }

    /// <summary>
    /// Read-only team display once modes are being chosen. Any team other than Red highlights the
    /// blue icon.
    /// </summary>
    void DrawTeamDecisionGUIDuringModeSelection()
    {
        Rect blueTeamButtonRect = new Rect(teamIconPosition.x, teamIconPosition.y, teamIconTextureSize.x, teamIconTextureSize.y);
        Rect redTeamButtonRect = new Rect(teamIconPosition.x + teamIconTextureSize.x + teamIconOffset.x, teamIconPosition.y + teamIconTextureSize.y + teamIconOffset.y, 
            teamIconTextureSize.x, teamIconTextureSize.y);

        if (currentTeam == Team.Red) {
            GUI.Label(redTeamButtonRect, redTeamIconTexture);
            GUI.Label(blueTeamButtonRect, blueTeamGrayIconTexture);
        }
        else
        {
            GUI.Label(redTeamButtonRect, redTeamGrayIconTexture);
            GUI.Label(blueTeamButtonRect, blueTeamIconTexture);
        }
    }

    void OnTeamSelectionChanged()
    {
        // Buffered broadcast of the local team, keyed by Network.player so that each peer updates
        // the right node, including this one.
        networkView.RPC("RPCUpdateTeamSelection", RPCMode.AllBuffered, Network.player, (int)currentTeam, isLocalPlayerTeamDecisionReady);
    }

    /// <summary>
    /// Draws every node in playerList, the local player included, in the Red, Blue or undecided
    /// box. It also works out the readiness that gates the server's two buttons.
    /// </summary>
    void DrawDecisionOfOtherPlayers()
    {
        string undecidedGroupString = "";

        if (isTeamDecisionPhase)
        {
            // The undecided box is labelled only during team selection.
            undecidedGroupString = "Undecided:\n";
        }

        string redGroupString = "\n\n\n";
        string blueGroupString = "\n\n\n";

        // With an empty playerList, allTeamsReady stays true. Readiness looks only at the chosen
        // team and mode, never at the ready flags.
        bool allTeamsReady = true;
        bool allModesReady = true;

        Rect teamIconsGroupBox = new Rect(teamDecisionGroupLocation.x,teamDecisionGroupLocation.y,teamDecisionGroupSize.x,teamDecisionGroupSize.y);

        GUI.BeginGroup(teamIconsGroupBox);
        {

            // Rects inside BeginGroup are relative to the group's top-left corner.
            Rect undecidedTeamGroupRect = new Rect(undecidedTeamBoxLocation.x, 
            undecidedTeamBoxLocation.y,undecidedTeamBoxSize.x,undecidedTeamBoxSize.y);

            GUI.Box(undecidedTeamGroupRect, undecidedGroupString);

            

            Rect redTeamGroupRect = new Rect(redTeamBoxLocation.x , 
            redTeamBoxLocation.y, teamBoxSize.x, teamBoxSize.y);

            GUI.Box(redTeamGroupRect, redGroupString, "RedTeamArea");
            

            Rect blueTeamGroupRect = new Rect(blueTeamBoxLocation.x , 
            blueTeamBoxLocation.y, teamBoxSize.x, teamBoxSize.y);

            GUI.Box(blueTeamGroupRect, blueGroupString, "BlueTeamArea");

            //show the current selection of the players, fill in the boxes

            Rect undecidedPlayerPositionRect = new Rect(undecidedTeamListStartPos.x, undecidedTeamListStartPos.y,
                circleIconSize.x, circleIconSize.y);

            
            Rect redTeamModePositionRect = new Rect(redTeamModeCircleStartPos.x, redTeamModeCircleStartPos.y,
                circleIconSize.x, circleIconSize.y);

            Rect blueTeamModePositionRect = new Rect(blueTeamModeCircleStartPos.x, blueTeamModeCircleStartPos.y,
                circleIconSize.x, circleIconSize.y);

            string currentPlayerName;
            PlayerDecisionInfo currentDecision;
            string gameModeStyle;

            foreach (NetworkPlayerNode node in playerConnectionInfo.playerList)
            {
                currentDecision = node.playerDecisionInfo;

                currentPlayerName = node.playerName;

                gameModeStyle = "undecidedPlayerName";

                if (isTeamDecisionPhase)
                {
                    // Modes cannot count as ready while teams are still being chosen.
                    allModesReady = false;
                    if (currentDecision.currentSelectedTeam != Team.None)
                    {
                        gameModeStyle = "undecidedPlayerName";
                        
                    }
                    else
                    {
                        allTeamsReady = false;
                    }
                }
                else
                {
                    //on the same team
                    if (currentDecision.currentSelectedTeam == currentTeam)
                    {
                        // Teammates' names are styled by their mode. A teammate with no mode keeps
                        // the undecided style.
                        switch (currentDecision.currentSelectedMode)
                        {
                            case GameMode.FPS:
                                gameModeStyle = "fpsPlayerName";
                                break;
                            case GameMode.Racer:
                                gameModeStyle = "racerPlayerName";
                                break;
                            case GameMode.Puzzle:
                                gameModeStyle = "puzzlePlayerName";
                                break;
                        }
                    }
                    //on other team
                    else
                    {
                        if (currentDecision.currentSelectedMode != GameMode.None)
                        {
                            // For the other team, only the fact that a mode is chosen is shown,
                            // not which mode.
                            gameModeStyle = "otherTeamPlayerName";
                        }
                    }

                    if (currentDecision.currentSelectedMode == GameMode.None)
                    {
                        allModesReady = false;
                    }
                }
                
                if (currentDecision.currentSelectedTeam == Team.Red)
                {
                    GUI.Label(redTeamModePositionRect, currentPlayerName , gameModeStyle);

                    // Each later name in a box is shifted by circleIconOffset, so the names form a
                    // line.
                    redTeamModePositionRect.x += circleIconOffset.x;
                    redTeamModePositionRect.y += circleIconOffset.y;
                }
                else if (currentDecision.currentSelectedTeam == Team.Blue)
                {
                    GUI.Label(blueTeamModePositionRect, currentPlayerName , gameModeStyle);

                    blueTeamModePositionRect.x += circleIconOffset.x;
                    blueTeamModePositionRect.y += circleIconOffset.y;
                }
                else
                {
                    GUI.Label(undecidedPlayerPositionRect, currentPlayerName , gameModeStyle);

                    undecidedPlayerPositionRect.x += circleIconOffset.x;
                    undecidedPlayerPositionRect.y += circleIconOffset.y;
                }
            }
        }
        GUI.EndGroup();

        // Only the server gets the button, and only once every listed player has a team.
        if (allTeamsReady && isTeamDecisionPhase && Network.isServer)
        {
            GUI.enabled = true;

            Rect selectTeamAllReadyButton = new Rect(serverTeamsReadyButtonPosition.x , 
            serverTeamsReadyButtonPosition.y , serverTeamsReadyButtonSize.x, serverTeamsReadyButtonSize.y);

            if (GUI.Button(selectTeamAllReadyButton, "", "allTeamsReadyButton"))
            {
                // Unbuffered, so it reaches only peers connected at that moment. Each of them
                // leaves the team phase.
                networkView.RPC("RPC_SetToModeSelectPhase", RPCMode.All); 
            }
        }

        // Once set, showServerButton keeps the start button visible on later frames.
        if (allModesReady && Network.isServer)
        {
            showServerButton = true;
            
        }
    }
    
    [RPC]
    void RPC_SetToGameStart() {
        isLoading = true;

        // Loads the scene after the current one in build order.
        Application.LoadLevel(Application.loadedLevel + 1);
    }

    [RPC]
    void RPC_SetToModeSelectPhase() {

        isTeamDecisionPhase = false;

        playerConnectionInfo.GameStarted();
        // A deadline of 0 has already passed, so the next slide check advances right away and
        // restarts the timer.
        nextScreenChangeTime = 0f;
    }

    

    [RPC]
    void RPCUpdateTeamSelection(NetworkPlayer player, int teamInt, bool isReady)
    {

        print("RPCUpdateTeamSelection: team selection changed for player "+player.ToString() + " "+teamInt + " "+isReady);

        // Updates whichever node matches the sender, so the same handler serves local and remote
        // changes.
        NetworkPlayerNode theNode = playerConnectionInfo.GetNetworkPlayerNode(player);

        // A change for an unknown player is logged along with the player list, then dropped.
        if (theNode == null) {
            Debug.Log("calling RPCUpdateTeamSelection when player "+player.ToString()+" does not exist in the playerList!");
            print("calling RPCUpdateTeamSelection when player " + player.ToString()+" does not exist in the playerList!");

            playerConnectionInfo.PrintPlayerList(player);
            return;
        }

        // Converts the int sent on the network back into a Team.
        Team newTeam = (Team)System.Enum.ToObject(typeof(Team), teamInt);

        theNode.playerDecisionInfo.currentSelectedTeam = newTeam;
        theNode.playerDecisionInfo.teamSelectionReady = isReady;
        
    }

    [RPC]
    void RPCUpdateModeSelection(NetworkPlayer player, int modeInt, bool isReady)
    {
        print("mode selection changed for player "+player.ToString());

        NetworkPlayerNode theNode = playerConnectionInfo.GetNetworkPlayerNode(player);

        if (theNode == null) {
            Debug.Log("calling RPCUpdateModeSelection when player "+player.ToString()+" does not exist in the playerList!");
            print("calling RPCUpdateModeSelection when player " + player.ToString()+" does not exist in the playerList!");

            playerConnectionInfo.PrintPlayerList(player);
            return;
        }

        // Converts the int sent on the network back into a GameMode.
        GameMode newMode = (GameMode)System.Enum.ToObject(typeof(GameMode), modeInt);

        theNode.playerDecisionInfo.currentSelectedMode = newMode;

        theNode.playerDecisionInfo.modeSelectionReady = isReady;
    }
}
