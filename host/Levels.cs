/*
 * Registers the builders Peer uses for levels 0, 1 and 2, and builds the two non-match levels in
 * code. MainMenu makes one networked object that carries the current peer's name. Lobby makes the
 * mode-select object, fills in its textures, texts and screen layout, and gives a SkinHelper the
 * same skin. Skin turns a list of style names into a GUISkin of named styles, and MatchLevel uses
 * it as well.
 */
using UnityEngine;

/// <summary>
/// Builds in code what the engine's main-menu and lobby scenes would hold, and registers the three
/// levels: 0 main menu, 1 lobby, 2 match.
/// </summary>
public static class Levels
{
	/// <summary>
	/// Must run before any peer loads a level; GameHost's constructor calls it before a peer can be
	/// added.
	/// </summary>
	public static void Register()
	{
		Peer.LevelBuilders[0] = MainMenu;
		Peer.LevelBuilders[1] = Lobby;
		Peer.LevelBuilders[2] = MatchLevel.Build;
	}

	public static void MainMenu()
	{
		GameObject info = new GameObject("NetworkPlayerConnectionInfo");
		info.AddComponent<NetworkView>();
		// The name comes from whichever peer is current, so this builder must run while the peer
		// being built is current.
		info.AddComponent<NetworkPlayerConnectionInfo>().localPlayerName = Peer.Current.Name;
	}

	public static GUISkin Skin(string name, params string[] styles)
	{
		GUISkin skin = new GUISkin();
		skin.name = name;
		// The styles keep the order given, and each is an empty style that carries only its name;
		// with no names the skin gets an empty array.
		skin.customStyles = new GUIStyle[styles.Length];
		for (int i = 0; i < styles.Length; i++)
		{
			skin.customStyles[i] = MatchLevel.Style(styles[i]);
		}
		return skin;
	}

	public static void Lobby()
	{
		GameObject lobby = new GameObject("GUIGameModeSelect");
		lobby.AddComponent<NetworkView>();
		GUIGameModeSelect select = lobby.AddComponent<GUIGameModeSelect>();
		select.guiSkin = Skin("LobbySkin", "backgroundStyle", "redTeamIconNotSelected", "blueTeamIconNotSelected",
			"leftArrowButton", "rightArrowButton", "RedTeamArea", "BlueTeamArea", "undecidedPlayerName", "fpsPlayerName",
			"racerPlayerName", "puzzlePlayerName", "otherTeamPlayerName", "allTeamsReadyButton", "startTheGameButton",
			"ModeSelectButton0", "ModeSelectButton1", "ModeSelectButton2");
		select.currentTeam = Team.None;
		select.currentGameMode = GameMode.None;
		select.textCharacterWidth = 10;
		select.textCharacterHeight = 20;
		select.teamSelectInstructionText = "Choose your team";
		select.teamSelectInstructionTextPosition = new Vector2(700, 20);
		select.modeSelectInstructionText = "Choose your mode";
		select.modeSelectInstructionTextPosition = new Vector2(700, 20);
		select.redTeamIconTexture = MatchLevel.Tex("redTeamIconTexture");
		select.blueTeamIconTexture = MatchLevel.Tex("blueTeamIconTexture");
		select.redTeamGrayIconTexture = MatchLevel.Tex("redTeamGrayIconTexture");
		select.blueTeamGrayIconTexture = MatchLevel.Tex("blueTeamGrayIconTexture");
		select.teamIconPosition = new Vector2(700, 60);
		select.teamIconTextureSize = new Vector2(120, 120);
		select.teamIconOffset = new Vector2(20, -120);
		// Texes names each texture with its index, so these three are gameModeTextures0,
		// gameModeTextures1 and gameModeTextures2.
		select.gameModeTextures = MatchLevel.Texes("gameModeTextures", 3);
		select.gameActiveModeTextures = MatchLevel.Texes("gameActiveModeTextures", 3);
		select.modeIconPosition = new Vector2(1000, 60);
		select.modeIconTextureSize = new Vector2(90, 90);
		select.teamSelectScreenInstructions = MatchLevel.Texes("teamSelectScreenInstructions", 3);
		select.teamSelectScreenInstructionPosition = new Vector2(700, 200);
		select.teamSelectScreenInstructionSize = new Vector2(400, 200);
		// Both scroll buttons sit just below the 400 by 200 screen at y 410; the right one at x
		// 1050 is 50 wide, so it ends at 1100, the screen's right edge (700 + 400).
		select.teamSelectScreenInstructionScrollButtonLeftPos = new Vector2(700, 410);
		select.teamSelectScreenInstructionScrollButtonRightPos = new Vector2(1050, 410);
		select.fpsInstructionScreens = MatchLevel.Texes("fpsInstructionScreens", 3);
		select.racerInstructionScreens = MatchLevel.Texes("racerInstructionScreens", 3);
		select.puzzleInstructionScreens = MatchLevel.Texes("puzzleInstructionScreens", 3);
		select.instructionScreenPosition = new Vector2(700, 200);
		select.instructionScreenSize = new Vector2(400, 200);
		select.instructionScrollButtonLeftPos = new Vector2(700, 410);
		select.instructionScrollButtonRightPos = new Vector2(1050, 410);
		select.instructionScrollButtonSize = new Vector2(50, 30);
		select.instructionScreenScrollSpeed = 3f;
		select.instructionScrollPause = 5f;
		select.instructionScrollLeftButton = MatchLevel.Tex("instructionScrollLeftButton");
		select.instructionScrollRightButton = MatchLevel.Tex("instructionScrollRightButton");
		select.displayScreenPosition = new Vector2(700, 450);
		select.displayScreenSize = new Vector2(300, 150);
		select.fpsDisplayScreenRed = MatchLevel.Tex("fpsDisplayScreenRed");
		select.racerDisplayScreenRed = MatchLevel.Tex("racerDisplayScreenRed");
		select.puzzleDisplayScreenRed = MatchLevel.Tex("puzzleDisplayScreenRed");
		select.fpsDisplayScreenBlue = MatchLevel.Tex("fpsDisplayScreenBlue");
		select.racerDisplayScreenBlue = MatchLevel.Tex("racerDisplayScreenBlue");
		select.puzzleDisplayScreenBlue = MatchLevel.Tex("puzzleDisplayScreenBlue");
		select.fpsCircleIcon = MatchLevel.Tex("fpsCircleIcon");
		select.racerCircleIcon = MatchLevel.Tex("racerCircleIcon");
		select.puzzleCircleIcon = MatchLevel.Tex("puzzleCircleIcon");
		select.teamDecisionGroupLocation = new Vector2(700, 620);
		select.teamDecisionGroupSize = new Vector2(570, 300);
		// The boxes are 180 wide at x 0, 195 and 390, with 15 between them, and the last ends at
		// 390 + 180 = 570, the group's width.
		select.undecidedTeamBoxLocation = new Vector2(0, 0);
		select.undecidedTeamBoxSize = new Vector2(180, 250);
		select.redTeamBoxLocation = new Vector2(195, 0);
		select.blueTeamBoxLocation = new Vector2(390, 0);
		select.teamBoxSize = new Vector2(180, 250);
		select.undecidedTeamListStartPos = new Vector2(10, 30);
		// The mode circles start 10 inside the red and blue boxes (195 + 10, 390 + 10), the same
		// inset as the undecided list.
		select.redTeamModeCircleStartPos = new Vector2(205, 30);
		select.blueTeamModeCircleStartPos = new Vector2(400, 30);
		select.circleIconSize = new Vector2(160, 25);
		select.circleIconOffset = new Vector2(0, 30);
		// The start button spans x 950 to 1100 and the ready button 1120 to 1270, leaving 20
		// pixels between them on one row.
		select.serverTeamsReadyButtonPosition = new Vector2(1120, 940);
		select.serverTeamsReadyButtonSize = new Vector2(150, 50);
		select.serverStartGameButtonPosition = new Vector2(950, 940);
		select.serverStartGameButtonSize = new Vector2(150, 50);

		GameObject skinHelper = new GameObject("SkinHelper");
		// The SkinHelper holds the very skin object the lobby uses, not a copy.
		skinHelper.AddComponent<SkinHelper>().skin = select.guiSkin;
	}
}
