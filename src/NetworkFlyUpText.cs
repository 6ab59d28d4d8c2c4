using UnityEngine;
using System.Collections.Generic;

public class NetworkFlyUpText : MonoBehaviour {
	List<FlyUpText> flyUpTexts = new List<FlyUpText>();

	public GUIStyle flyUpTextStyle;
	public float flyUpTextSpeed;
	public float messageBarTextDuration;
	public float centerScreenTextDuration;

	private MessageBarText messageBarText;
	private CenterScreenMessageText centerScreenMessageText;
	
	public Vector2 flyUpTextStartLocation;
	public Vector2 flyUpTextEndLocation;
	/// <summary>
	/// Static, so shared by every instance of this component.
	/// </summary>
	public static Vector2 flyupCharacterSize;
	
	public bool showFlyUpText;
	
	//message board
	public GUIStyle messageBoardGUIStyle;
	public Vector2 messageBoardPosition;
	public static Vector2 messageCharacterDimensions;
	
	//center screen message board
	public GUIStyle centerMessageBoardGUIStyle;
	public Vector2 centerMessageBoardPosition;
	public static Vector2 centerMessageCharacterDimensions;

	class FlyUpText{
		public string text;
		public Vector2 location;
		public Vector2 endLocation;
		public Color textColor;
		public bool visible;
		public float t;
		public float textLength;
		
		
		public FlyUpText(string textToDisplay, Color textColor, Vector2 textStartLoc, Vector2 textEndLoc){
			text = textToDisplay;
			location = textStartLoc;
			endLocation = textEndLoc;
			visible = true;
			this.textColor = textColor;
			// Width is character width times length, e.g. 10 characters at 12 wide gives 120; the
			// static size is read here, so later changes do not resize existing texts.
			textLength = flyupCharacterSize.x * textToDisplay.Length;
			t = 0;
		}
	}
	
	class MessageBarText{
		public string text;
		public Color textColor;
		public float textDuration;
		public float timeToHideMessage;
		public float textLength;
		public MessageType messageType;
		
		
		public MessageBarText(string textToDisplay, Color textColor, MessageType messageType, float textDuration){
			text = textToDisplay;
			this.textColor = textColor;
			this.textDuration = textDuration;
			this.messageType = messageType;
			
			textLength = messageCharacterDimensions.x * textToDisplay.Length;
			// The hide time is fixed when the message is created; a newer message replaces this
			// one and restarts the timer.
			timeToHideMessage = Time.time + textDuration;
		}
	}
	
	class CenterScreenMessageText{
		public string text;
		public Color textColor;
		public float textDuration;
		public float timeToHideMessage;
		public float textLength;
		public MessageType messageType;
		
		
		public CenterScreenMessageText(string textToDisplay, Color textColor, MessageType messageType, float textDuration){
			text = textToDisplay;
			this.textColor = textColor;
			this.textDuration = textDuration;
			this.messageType = messageType;
			
			textLength = centerMessageCharacterDimensions.x * textToDisplay.Length;
			timeToHideMessage = Time.time + textDuration;
		}
	}
	
	/// <summary>
	/// The session state is read once here; a session started after Awake does not turn the notices
	/// on.
	/// </summary>
	void Awake(){
		if(Network.isServer || Network.isClient)
			showFlyUpText = true;
		else
			showFlyUpText= false;
	}
	
	void OnGUI() {
		if(showFlyUpText){
			// Compute a fill-screen GUI.
			
			// Note that screen coordinates are multiplied by these factors to convert
			// them into a normalized space.
			
			// Set up the group transform to scale all further drawing by these factors.
			Vector3 guiTranslation = new Vector3(0.0f, 0.0f, 0.0f);
			Quaternion guiRotation = Quaternion.identity;
			// Scales all drawing so positions and sizes set in the native resolution stretch to
			// the current screen, e.g. native width 1280 on a 1920 wide screen gives an x scale of
			// 1.5.
			Vector3 guiScale = new Vector3(Screen.width / GUIGlobals.nativeHorizontalResolution, Screen.height / GUIGlobals.nativeVerticalResolution, 1.0f);
			GUI.matrix = Matrix4x4.TRS(guiTranslation, guiRotation, guiScale);
			// Set the initial depth of the GUI immediately.
			GUI.depth = 0;
						
			// Finished texts are only flagged during the loop and removed afterwards, so the list
			// is not changed while it is being indexed.
			bool removePopText = false;
			for(int i = 0; i < flyUpTexts.Count; i++){
				FlyUpText text = flyUpTexts[i];
				if(text.visible){
					Vector2 newLocation = MathS.Vector2Lerp(text.location, text.endLocation, text.t);
					
					// The style is shared by all fly-up texts, so its colour has to be set before
					// each label.
					flyUpTextStyle.normal.textColor = text.textColor;
					Rect textLabel = new Rect(newLocation.x, newLocation.y, text.textLength, flyupCharacterSize.y);
					GUI.Label(textLabel, text.text, flyUpTextStyle);
					// t goes from 0 to 1 at flyUpTextSpeed per second, e.g. speed 0.5 makes a text
					// take 2 seconds; with speed 0 it never finishes or gets removed.
					text.t += Time.deltaTime * flyUpTextSpeed;
					
					//set the fly up text to invisible once its complete and queue it to be removed
					if(text.t >= 1){
						text.visible = false;
						removePopText = true;
					}
				}
			}
			//remove all invisible pop ups
			if(removePopText)
				flyUpTexts.RemoveAll(RemoveInvisibleFlyUps);
			
			//check to see if message board should be shown
			if(messageBarText != null){
				// An expired message is kept but no longer drawn.
				if(Time.time < messageBarText.timeToHideMessage){
					Rect messageBoard = new Rect(messageBoardPosition.x, messageBoardPosition.y, messageBarText.textLength, messageCharacterDimensions.y);
					GUI.Label(messageBoard, messageBarText.text, messageBoardGUIStyle);
				}
			}
			
			//check to see if center screen message board should be shown
			if(centerScreenMessageText != null){
				if(Time.time < centerScreenMessageText.timeToHideMessage){
					Rect messageBoard = new Rect(centerMessageBoardPosition.x, centerMessageBoardPosition.y, centerScreenMessageText.textLength, centerMessageCharacterDimensions.y);
					GUI.Label(messageBoard, centerScreenMessageText.text, centerMessageBoardGUIStyle);
				}
			}
		}
	}
	
	bool RemoveInvisibleFlyUps(FlyUpText text)
	{ 
	    return !text.visible;
	}
	
	//called on all the clients to make the popup appear for all listening clients within scope.
	public void RequestFlyUpText(string text, Color textColor, Vector3 startPos, Vector3 endPos, FlyUpTextMode mode){
		switch(mode){
		// RPCMode.Others never calls the sender, so only Self and All add the text locally.
		case FlyUpTextMode.Self:
			flyUpTexts.Add(new FlyUpText(text, textColor, startPos, endPos));
			break;
		case FlyUpTextMode.Others:
			// Legacy RPCs cannot carry a Color, so it is sent as r, g and b floats; alpha is
			// dropped and the receiver always uses 1.
			networkView.RPC("RPCAddFlyUpText", RPCMode.Others, new object[]{text, textColor.r, textColor.g, textColor.b, startPos, endPos});
			break;
		case FlyUpTextMode.All:
			flyUpTexts.Add(new FlyUpText(text, textColor, startPos, endPos));
			networkView.RPC("RPCAddFlyUpText", RPCMode.Others, new object[]{text, textColor.r, textColor.g, textColor.b, startPos, endPos});
			break;
		}
	}
	
	public void RequestFlyUpText(string text, Color textColor, bool localOnly){
		RequestFlyUpText(text, textColor, flyUpTextStartLocation, flyUpTextEndLocation, localOnly ? FlyUpTextMode.Self : FlyUpTextMode.All);
	}
	
	//gets called on every other client because the sender already has the text
	//so method call adds the text to the list
	[RPC]
	void RPCAddFlyUpText(string text, float r, float g, float b, Vector3 startPos, Vector3 endPos){
		Color color = new Color(r, g, b, 1);
		flyUpTexts.Add(new FlyUpText(text, color, startPos, endPos));
	}
	
	//called on all the clients to make the message bar text appear for all listening clients within scope.
	public void RequestMessageBarText(string textToDisplay, Color textColor, MessageType messageType, FlyUpTextMode mode){
		switch(mode){
		case FlyUpTextMode.Self:
			messageBarText = new MessageBarText(textToDisplay, textColor, messageType, messageBarTextDuration);
			break;
		case FlyUpTextMode.Others:
			// The enum is sent as an int because RPC parameters cannot be enum types.
			networkView.RPC("RPCAddMessageBarText", RPCMode.Others, new object[]{textToDisplay, textColor.r, textColor.g, textColor.b, (int)messageType});
			break;
		case FlyUpTextMode.All:
			messageBarText = new MessageBarText(textToDisplay, textColor, messageType, messageBarTextDuration);
			networkView.RPC("RPCAddMessageBarText", RPCMode.Others, new object[]{textToDisplay, textColor.r, textColor.g, textColor.b, (int)messageType});
			break;
		}
	}
	
	//gets called on every other client because the sender already has the text
	//so method call sets the message bar text
	[RPC]
	void RPCAddMessageBarText(string textToDisplay, float r, float g, float b, int messageTypeInt){
		Color color = new Color(r, g, b, 1);
		// Enum.ToObject does not throw on an int with no named member; it yields an unnamed
		// MessageType value.
		MessageType messageType = (MessageType)System.Enum.ToObject(typeof(MessageType), messageTypeInt);
		
		messageBarText = new MessageBarText(textToDisplay, color, messageType, messageBarTextDuration);
	}
	
	//called on all the clients to make the center screen text appear for all listening clients within scope.
	public void RequestCenterMessageText(string textToDisplay, Color textColor, MessageType messageType, FlyUpTextMode mode){
		switch(mode){
		case FlyUpTextMode.Self:
			centerScreenMessageText = new CenterScreenMessageText(textToDisplay, textColor, messageType, centerScreenTextDuration);
			break;
		case FlyUpTextMode.Others:
			networkView.RPC("RPCAddCenterMessageText", RPCMode.Others, new object[]{textToDisplay, textColor.r, textColor.g, textColor.b, (int)messageType});
			break;
		case FlyUpTextMode.All:
			centerScreenMessageText = new CenterScreenMessageText(textToDisplay, textColor, messageType, centerScreenTextDuration);
			networkView.RPC("RPCAddCenterMessageText", RPCMode.Others, new object[]{textToDisplay, textColor.r, textColor.g, textColor.b, (int)messageType});
			break;
		}
	}
	
	//gets called on every other client because the sender already has the text
	//so method call sets the center screen text
	[RPC]
	void RPCAddCenterMessageText(string textToDisplay, float r, float g, float b, int messageTypeInt){
		Color color = new Color(r, g, b, 1);
		MessageType messageType = (MessageType)System.Enum.ToObject(typeof(MessageType), messageTypeInt);
		
		centerScreenMessageText = new CenterScreenMessageText(textToDisplay, color, messageType, centerScreenTextDuration);
	}
	
	public enum FlyUpTextMode{
		Self, //just to the current clients gui
		Others, //only sends it to all other clients
		All, //to the current clients gui and sends it to all other clients
	}
	
	/// <summary>
	/// Sent over the network as its int value and turned back on the receiver, so every peer needs
	/// the same member order; reordering or inserting members changes what remote peers show.
	/// </summary>
	public enum MessageType
	{
	    ItemPickUpEvent,
	    ItemUseEvent,
	    AnyoneKilledEvent,
	    HighLevelHackerLoginEvent,
	    SoldierKillingSpreeEvent,
	    PilotFullChargesEvent,
	    HackerNodeCooldownEvent,
	    YouKilledSomeoneEvent,
	    YouAreKilledEvent,
	    HackerNodeUnlockedEvent
	}
}
