/*
 * Login section of the login reply; its token becomes PlayerId.Token, which the other requests put
 * in their URLs or bodies.
 */
using System;

public class SchemaLogin
{
	public string _id;
	public string gamecenterId;
	public string playServicesId;
    public string facebookId;
	public string token;
	public string username;
	public string gamecenterUsername;
	public string playServicesUsername;
	public int[] castleCoords;
	public SchemaExchange exchange;
	public int attacks;
	public DateTime created;
	public bool starterPackAlreadyUsed;
	public bool hasDailyReward;
}
