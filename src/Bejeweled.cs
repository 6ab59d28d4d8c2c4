/*
 * Runs a match-three jewel grid drawn with Unity's immediate-mode GUI. A square board of Jewel
 * objects gets random types, and a click on a jewel next to the selected one swaps them when the
 * swap makes a run of three or more. Each finished jewel move calls DealMatches while
 * isBoardComplete is set, so matches are reported to the player script, shrunk away and refilled
 * by dropping types down each column. Those drops finish their own moves and trigger further
 * checks in turn. OnStart must run before OnGUI, since it creates the board and binds the player
 * script.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bejeweled : GuiManager {
	/// <summary>
	/// Pixel edge of one cell; a cell's screen position is the board origin plus its index times
	/// this.
	/// </summary>
	public int jewelSize;
	public int boardSize;
	public int boardPosX;
	public int boardPosY;
	/// <summary>
	/// Indexed by the integer value of a JewelType when drawing.
	/// </summary>
	public Texture2D[] jewelImages;
	public Texture2D jewelGlowImage;
	public Texture2D highlightImage;
	
	private class JewelBoard {
		private Jewel[,] jewelArray;
		/// <summary>
		/// Reused: every GetVerticalMatches call clears it, so a returned list is overwritten by
		/// the next call on the same board.
		/// </summary>
		private List<List<Jewel>> matchList;
		
		public JewelBoard(int _size) {
			jewelArray = new Jewel[_size, _size];
			matchList = new List<List<Jewel>>();
		}
		
		/// <summary>
		/// Walks each column along the second index, counting how many consecutive jewels share the
		/// previous type; a run of three or more is collected when the type changes or the column
		/// ends.
		/// </summary>
		public List<List<Jewel>> GetVerticalMatches() {
			matchList.Clear();
			
			for (int col = 0; col <= jewelArray.GetUpperBound(0); col++) {
				JewelType type = JewelType.Null;
				int run = 1;
                
				for (int row = 0; row <= jewelArray.GetUpperBound(1); row++) {
					JewelType nextType = jewelArray[col, row].GetJewelType();
					
					if (nextType == type) {
						run++;
						
						//edge case for when we've reached the end of the board
						if (row == jewelArray.GetUpperBound(1)) {
							if (run >= 3) {
                                List<Jewel> matchListIter = new List<Jewel>();
								
		                        for (int i = run; i > 0; i--) {
									matchListIter.Add(jewelArray[col, row - i + 1]);
		                        }
								
								matchList.Add(matchListIter);
							}
						}
					}
					//if the match ends, record the match and reset run count
					else {
						// Example A,A,A,B: at row 3 the type changes with run 3, so rows 0, 1 and
						// 2 (row minus run up to row minus one) are collected.
						if (run >= 3) {
                            List<Jewel> matchListIter = new List<Jewel>();
							
							for (int i = run; i > 0; i--) {
			                	matchListIter.Add(jewelArray[col, row - i]);
			            	}
							
							matchList.Add(matchListIter);
						}
						
						run = 1;
					}
					
					type = nextType;
				}
			}
			
			return matchList;
		}
		
		/// <summary>
		/// Returns the highest index (size minus one), not a count, which is why every caller loops
		/// with &lt;=.
		/// </summary>
		public int GetColCount() {
			return jewelArray.GetUpperBound(0);
		}
		
		public int GetRowCount() {
			return jewelArray.GetUpperBound(1);
		}
		
		public void SetJewel(int _col, int _row, Jewel _jewel) {
			jewelArray[_col, _row] = _jewel;
		}
		
		public Jewel GetJewel(int _col, int _row) {
			return jewelArray[_col, _row];
		}
	}
	
	private class Jewel : GuiObject {
		private JewelType type;
		private Bejeweled bejeweled;
		
		/// <summary>
		/// Starts off-screen at (-100,-100) at full jewel size until Spawn moves it onto the board.
		/// </summary>
		public Jewel(JewelType _type, Bejeweled _bejeweled) : base("Jewel", -100, -100, _bejeweled.jewelSize, _bejeweled.jewelSize) 
		{
			type = _type;
			bejeweled = _bejeweled;
		}
		
		/// <summary>
		/// Snaps to full size instantly, then slides from 400 pixels above its cell down into place
		/// over 0.2 seconds.
		/// </summary>
		public void Spawn(int col, int row) {
			//animate it on from top of screen
			double time = 0.2;		
			int transitionHeight = 400;
			int targetPosX = bejeweled.boardPosX + (col * bejeweled.jewelSize);
			int targetPosY = bejeweled.boardPosY + (row * bejeweled.jewelSize);
			state = GuiState.Normal;
			Scale(0f, bejeweled.jewelSize, bejeweled.jewelSize, bejeweled.jewelSize, bejeweled.jewelSize);
			Shift(time, targetPosX, targetPosY - transitionHeight, targetPosX, targetPosY);
		}
		
		public JewelType GetJewelType() {
			return type;
		}
		
		public void SetJewelType(JewelType _type) {
			type = _type;
		}
		
		public override void OnShiftStart(){
			bejeweled.movingJewelCount++;
		}
		
		/// <summary>
		/// Each finished move re-checks the board while it is complete, which chains swaps and
		/// refills into cascades.
		/// </summary>
		public override void OnShiftFinished(){
			bejeweled.movingJewelCount--;

			if (bejeweled.isBoardComplete)
				bejeweled.DealMatches();
		}
	}

	/// <summary>
	/// Counted up and down by the jewels' shift start and finish callbacks.
	/// </summary>
	private int movingJewelCount;
	/// <summary>
	/// While false, finished moves do not call DealMatches.
	/// </summary>
	private bool isBoardComplete;
	private bool isBoardFrozen;
	/// <summary>
	/// -2 lies off the board, so no click equals it or is adjacent to it (neighbours would be -1 or
	/// -3).
	/// </summary>
	private IntPair pickedJewelLocation; //initialize this to be outside the board boundaries
	
	private JewelBoard jewelBoard;
	private bool isLeaving;
	
	private int lastDestroyedJewelPosX;
	private int lastDestroyedJewelPosY;
	
	private NetworkPuzzlePlayerScript playerScript;
	
	public int GetPosXFromLastDestroyedMatch() { return lastDestroyedJewelPosX; }
	public int GetPosYFromLastDestroyedMatch() { return lastDestroyedJewelPosY; }
	
	public void FreezeBoard() {
		isBoardFrozen = true;
	}
	
	public void UnfreezeBoard() {
		isBoardFrozen = false;
	}
	
	public IEnumerator OnStart(NetworkPuzzlePlayerScript _playerScript) {
		enabled = true;
		playerScript = _playerScript;
		isBoardComplete = false;
		isLeaving = false;
		jewelBoard = new JewelBoard(boardSize);
		movingJewelCount = 0;
		pickedJewelLocation = new IntPair(-2, -2);
		
		ShuffleJewelBoard();
		
		//keep shuffling until there are no matches on the board
		List<List<Jewel>> matchList = GetMatchList();
		// Each pass replaces every jewel with a new random one, so the loop ends only on a board
		// with no runs.
		while (matchList.Count > 0) {
			ShuffleJewelBoard();
			matchList = GetMatchList();
		}
		//place front end stuff on the board
			
		isBoardComplete = true;
		isBoardFrozen = false;
		
		// The board was marked complete above, so each spawn move's callback runs DealMatches; the
		// board has no matches yet, so nothing is reported.
		guiObjects = new List<GuiObject>();
		
		for (int col = 0; col <= jewelBoard.GetColCount(); col++) {
			for (int row = 0; row <= jewelBoard.GetRowCount(); row++) {
				Jewel jewel = jewelBoard.GetJewel(col, row);
				guiObjects.Add(jewel);
			}
		}
		
		// Spawns rows bottom to top, 0.05 seconds apart; setting isLeaving mid-way stops the
		// remaining rows.
		for (int row = jewelBoard.GetRowCount(); row >= 0; row--) {
			for (int col = 0; col <= jewelBoard.GetColCount(); col++) {
				Jewel jewel = jewelBoard.GetJewel(col, row);
				
				if (!isLeaving)
					jewel.Spawn(col, row);
			}
			
			yield return new WaitForSeconds(0.05f);
		}
	}
	
	/// <summary>
	/// Shrinks every jewel from slightly oversized to zero, row by row from the bottom.
	/// </summary>
	public IEnumerator OnLeave() {
		isLeaving = true;
		double animTime = 0.2;

		for (int row = jewelBoard.GetRowCount(); row >= 0; row--) {
			for (int col = 0; col <= jewelBoard.GetColCount(); col++) {
				Jewel jewel = jewelBoard.GetJewel(col, row);
				jewel.Scale(animTime, jewelSize+4, jewelSize+4, 0, 0);
			}
			
			yield return new WaitForSeconds(0.01f);
		}
		
		isLeaving = false;
		// Waiting the animation time lets a caller that yields on this coroutine resume only after
		// the last shrink ends.
		yield return new WaitForSeconds((float)animTime);
	}
	
	public override void OnGUI() {
		Vector3 pos3d = new Vector3(0, 0, 0);
		Vector3 transPos3d = pos3d;
		Quaternion rot = Quaternion.identity;
		// Scales GUI drawing from the native layout resolution to the current screen size.
		Vector3 scale3d = new Vector3(Screen.width/GUIGlobals.nativeHorizontalResolution, Screen.height/GUIGlobals.nativeVerticalResolution, 1);
		GUI.matrix = Matrix4x4.TRS(transPos3d, rot, scale3d);
		
		GUI.depth = 1 + playerScript.baseDepth;
		HackerStateEnum state = playerScript.GetState();
		
		for(int col = 0; col <= jewelBoard.GetColCount(); col++){
			for(int row = 0; row <= jewelBoard.GetRowCount(); row++){
				if(state == HackerStateEnum.Leveling)
					continue;
				
				if (playerScript.GetBejeweledEnabled()) {
					Jewel jewel = jewelBoard.GetJewel(col, row);
					Rect rect = new Rect(jewel.GetPosX(), jewel.GetPosY(), jewel.GetWidth(), jewel.GetHeight());
					Texture2D image = jewelImages[(int)jewel.GetJewelType()];
					
					// Jewels are clickable buttons only in these player states or while leaving;
					// in other states nothing is drawn.
					if (playerScript.GetState() == HackerStateEnum.Harvesting
							|| playerScript.GetState() == HackerStateEnum.HFighting 
							|| playerScript.GetState() == HackerStateEnum.UnderFire 
							|| isLeaving) {
						if (GUI.Button(rect, image, defaultGuiStyle))
							JewelClickHandler(col, row);
						
						Rect highlightRect = new Rect(boardPosX + pickedJewelLocation.x * jewelSize, boardPosY + pickedJewelLocation.y * jewelSize, jewelSize, jewelSize);
						GUI.Label(highlightRect, highlightImage);
					}
				}
			}
		}
	}
	
	private void ShuffleJewelBoard() {
		//populate the jewel board with jewels
		for (int col = 0; col <= jewelBoard.GetColCount(); col++) {
			for (int row = 0; row <= jewelBoard.GetRowCount(); row++) {
				// Random.Range with ints excludes its upper bound, so the highest JewelType value
				// is never drawn.
				JewelType jewelType = (JewelType)Random.Range(0, System.Enum.GetNames(typeof(JewelType)).Length - 1);
				Jewel jewel = new Jewel(jewelType, this);
				jewelBoard.SetJewel(col, row, jewel);
			}
		}
	}
	
	private List<List<Jewel>> GetMatchList() {
		JewelBoard tempRotatedBoard = new JewelBoard(boardSize);
		
		//rotate the jewel board 90 degrees and go again
		for (int col = 0; col <= tempRotatedBoard.GetColCount(); col++) {
			for (int row = 0; row <= tempRotatedBoard.GetRowCount(); row++) {
				// Transposes the board so the column scan on the copy finds runs along the other
				// axis; both boards hold the same Jewel references.
				tempRotatedBoard.SetJewel(col, row, jewelBoard.GetJewel(row, col));
			}
		}
		
		//fill the match list with vertical matches in both directions
		List<List<Jewel>> nVerticalMatches = tempRotatedBoard.GetVerticalMatches();
		List<List<Jewel>> nHorizontalMatches = jewelBoard.GetVerticalMatches();
		
		// A jewel where two runs cross appears in both lists.
		List<List<Jewel>> matchList = new List<List<Jewel>>(nVerticalMatches.Count + nHorizontalMatches.Count);
		matchList.AddRange(nVerticalMatches);
		matchList.AddRange(nHorizontalMatches);
		
		return matchList;
	}
	
	private void DealMatches() {
		List<List<Jewel>> matchList = GetMatchList();
		
		foreach(List<Jewel> matchListIter in matchList) {
			// Stores the first jewel's screen position of the latest reported match, read through
			// the public getters.
			lastDestroyedJewelPosX = matchListIter[0].GetPosX();
			lastDestroyedJewelPosY = matchListIter[0].GetPosY();
			playerScript.OnJewelDestroyed(matchListIter.Count, matchListIter[0].GetJewelType());
		}
		
		// Also starts when the list is empty, which briefly clears isBoardComplete.
		StartCoroutine(CleanBoard(matchList));
	}
	
	private IEnumerator CleanBoard(List<List<Jewel>> _matchList) {
		// Cleared so that moves started here do not re-enter DealMatches before refilling.
		isBoardComplete = false;
		double animTime = 0.1;

		foreach(List<Jewel> jewelList in _matchList) { 
			foreach(Jewel jewel in jewelList) {
				jewel.Scale(animTime, jewel.GetWidth(), jewel.GetHeight(), 0, 0);
                // Shifting by half a cell while shrinking keeps each jewel collapsing toward its
                // centre.
                jewel.Shift(animTime, jewel.GetPosX(), jewel.GetPosY(), jewel.GetPosX() + (jewelSize / 2), jewel.GetPosY() + (jewelSize / 2));
			}
		}

		yield return new WaitForSeconds((float)animTime);
		
		foreach(List<Jewel> jewelList in _matchList) {
			foreach(Jewel jewel in jewelList) {
				jewel.SetJewelType(JewelType.Null);
				// Instantly undoes the centring shift and marks the cell empty for RefillBoard.
				jewel.Shift(0, jewel.GetPosX(), jewel.GetPosY(), jewel.GetPosX() - (jewelSize / 2), jewel.GetPosY() - (jewelSize / 2));
			}
		}
		
		// The refill moves are still running when this returns; their finish callbacks then see a
		// complete board and look for cascades.
		yield return StartCoroutine(RefillBoard());
		isBoardComplete = true;
	}
	
	/// <summary>
	/// Bottom row first, each empty cell takes the type of the nearest non-empty jewel above it, or
	/// a new random type once the top is reached. Example: rows 5-7 cleared on an 8-row board, so
	/// row 7 takes row 4, row 6 takes row 3, row 5 takes row 2, and so on until row 2 gets a random
	/// type.
	/// </summary>
	private IEnumerator RefillBoard() {
		double animTime = 0.1;
		
		//for each column check to see what needs to be refilled
		for (int row = jewelBoard.GetRowCount(); row >= 0; row--) {
			for (int col = 0; col <= jewelBoard.GetColCount(); col++) {
				Jewel jewel = jewelBoard.GetJewel(col, row);
				
				if(jewel.GetJewelType() == JewelType.Null) {
					int xPos = boardPosX + (col * jewelSize);
					int yPos = 0;
					int targetYPos = boardPosY + (row * jewelSize);
					JewelType type = JewelType.Null;
					
					for (int i = row; i >= 0; i--) {
						if (i == 0) {
							// Nothing left above, so the new jewel slides in from one cell above
							// its current position.
							yPos = jewel.GetPosY() - jewelSize;
							
							type = (JewelType)Random.Range(0, System.Enum.GetNames(typeof(JewelType)).Length - 1); //we don't want null type
						}
						else {
							Jewel topJewel = jewelBoard.GetJewel(col, i-1);
							if (topJewel.GetJewelType() != JewelType.Null) {
								yPos = topJewel.GetPosY();
								type = topJewel.GetJewelType();
								// The donor becomes empty, and since rows are processed upward it
								// is refilled later in this pass.
								topJewel.SetJewelType(JewelType.Null);
								break;
							}
						}
					}
					
					jewel.SetJewelType(type);
					jewel.Shift(animTime, xPos, yPos, xPos, targetYPos);
                    // Restores full size, as cleared jewels were shrunk to zero.
                    jewel.Scale(0f, 0, 0, jewelSize, jewelSize);
				}
			}
			
			// Yields once per row so rows settle over successive frames.
			yield return new WaitForSeconds(0f);
		}
	}
	
	/// <summary>
	/// Swaps the grid references first so GetMatchList sees the result; screen positions come from
	/// the indices, not the jewels' current positions.
	/// </summary>
	public void SwitchJewels(int src_col, int src_row, int dst_col, int dst_row) {
		double animTime = 0.1;

		Jewel srcJewel = jewelBoard.GetJewel(src_col, src_row);
		Jewel dstJewel = jewelBoard.GetJewel(dst_col, dst_row);
		int srcPosX = (src_col * jewelSize) + boardPosX;
		int srcPosY = (src_row * jewelSize) + boardPosY;
		int dstPosX = (dst_col * jewelSize) + boardPosX;
		int dstPosY = (dst_row * jewelSize) + boardPosY;
		
		//do pointer switch
		Jewel tempJewel = srcJewel;
		jewelBoard.SetJewel(src_col, src_row, dstJewel);
		jewelBoard.SetJewel(dst_col, dst_row, tempJewel);
		
		// No run formed, so the swap is undone without any animation.
		if(GetMatchList().Count == 0) {
			jewelBoard.SetJewel(src_col, src_row, srcJewel);
			jewelBoard.SetJewel(dst_col, dst_row, dstJewel);
		}
		else {
			//do visual switch
			srcJewel.Shift(animTime, srcPosX, srcPosY, dstPosX, dstPosY);
			dstJewel.Shift(animTime, dstPosX, dstPosY, srcPosX, srcPosY);
		}
	}
		
	public void JewelClickHandler(int clicked_col, int clicked_row) {
		// A frozen board only drops the selection.
		if(isBoardFrozen) {
			pickedJewelLocation.x = -2;
			pickedJewelLocation.y = -2;
		}
		else if (clicked_col == pickedJewelLocation.x && clicked_row == pickedJewelLocation.y) { //if we have clicked the same jewel, deselect it
			pickedJewelLocation.x = -2;
			pickedJewelLocation.y = -2;
			return;
		}
		else if ( //if the jewels are adjacent horizontally or vertically
			(clicked_col == pickedJewelLocation.x && (clicked_row == pickedJewelLocation.y + 1 || clicked_row == pickedJewelLocation.y - 1)) 
			|| (clicked_row == pickedJewelLocation.y && (clicked_col == pickedJewelLocation.x + 1 || clicked_col == pickedJewelLocation.x - 1))) 
		{
			// Reached for a four-way neighbour, e.g. selected (3,4) and clicked (3,5); a diagonal
			// click such as (4,5) only moves the selection.
			if (isBoardComplete) {
				SwitchJewels(pickedJewelLocation.x, pickedJewelLocation.y, clicked_col, clicked_row);
				pickedJewelLocation.x = -2;
				pickedJewelLocation.y = -2;
				return;
			}
			else {
				// While the board is still settling, the swap is refused and the clicked jewel
				// becomes the new selection.
				pickedJewelLocation.x = clicked_col;
				pickedJewelLocation.y = clicked_row;
				return;
			}
		} else {
			pickedJewelLocation.x = clicked_col;
			pickedJewelLocation.y = clicked_row;
			return;
		}
	}

	/// <summary>
	/// Slides every jewel to y = -100 at once over 0.2 seconds, with no per-row delay.
	/// </summary>
	public IEnumerator OnKicked() {
		isLeaving = true;
		double animTime = 0.2;
		
		for (int row = jewelBoard.GetRowCount(); row >= 0; row--) {
			for (int col = 0; col <= jewelBoard.GetColCount(); col++) {
				Jewel jewel = jewelBoard.GetJewel(col, row);
				jewel.Shift(animTime, jewel.GetPosX(), jewel.GetPosY(), jewel.GetPosX(), -100);
			}
		}
		
		isLeaving = false;
		yield return new WaitForSeconds(0.05f);
	}
}
