/*
 * Shared game name and port used for networking.
 */
using UnityEngine;

public class NetworkingStatics 
{
    public static string gameName = "SYLARIA-Testing";
      public static int serverPort = 15289;
}
