using UnityEngine;

//in case we ever need to easily modify this cluster of variables used to prefix the MNS
public class NetworkSettings 
{
	public NetworkSettings()
	{

	}
	
	//used to seperate the game from other games on the master networking server
	//can be modified from the LobbyGui script
	public static string gameName = "ACG-Testing"; 
	
	//port number of the server (can be modified from the LobbyGui)
	public static int serverPort = 15289;
}
