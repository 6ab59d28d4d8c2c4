/*
 * Registers its GameObject with a MiniMap2D when Start runs during a network session as server or
 * client, then answers the minimap's queries for position, yaw, icon and icon size. After
 * SetAsLocalPlayer is called, icon and size use the local-player variants; otherwise the icon
 * follows the team, and any team other than Red or Blue gets the no-team texture.
 */
using UnityEngine;

public class MiniMapElement:MonoBehaviour
{
	public Team team = Team.None;
	public MiniMap2D.MiniMapDisplayType miniMapDisplayType=MiniMap2D.MiniMapDisplayType.Unknown; 
	public Texture2D redTeamTexture=null;
	public Texture2D blueTeamTexture=null;
	public Texture2D noTeamTexture=null;
	public Texture2D localPlayerTexture=null;
	public bool displayOnMiniMap = true;
	public bool showIfNeutral = true;
	public bool displayOrientation = false;
	private bool isLocalPlayer = false;
	public Vector2 miniMapElementSize= new Vector2(20,20);
	public Vector2 miniMapElementSizeLocalPlayer = new Vector2(7,7);

	public void SetAsLocalPlayer()
	{
		isLocalPlayer=true;
	}
	
	public bool HasValidPosition()
	{
		return transform!=null;
	}
	
	public Vector3 GetPosition()
	{
		return transform.position;
	}
	
	public float Get2DRotation()
	{
		// Only the yaw about the vertical axis is reported; with orientation display off the
		// result is always 0.
		if(displayOrientation)
			return transform.rotation.eulerAngles.y;
		else
			return 0;
	}
	
	public bool HasCustomIcons()
	{
		return (redTeamTexture!=null && blueTeamTexture!=null && noTeamTexture!=null);
	}
	
	public Texture2D GetIcon()
	{
		if (isLocalPlayer)
			return localPlayerTexture;
	
		switch (team)
		{
			case Team.Red:
				return redTeamTexture;
			case Team.Blue:
				return blueTeamTexture;
			default :
				return noTeamTexture;
		}
	}
	
	public Vector2 GetIconSize()
	{
		if (isLocalPlayer)
			return miniMapElementSizeLocalPlayer;
		else
			return miniMapElementSize;
	}
	
	private void Start()
	{
		if (Network.isServer || Network.isClient)
		{
			MiniMap2D miniMapObject=HelperFunctions.FindObjectOfType<MiniMap2D>();
			if(miniMapObject!=null)
				miniMapObject.DisplayOnMiniMap(this);	
		}
	}
	
}
