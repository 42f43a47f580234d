/*
 * Holds a game's identifier, display name and two store links, set once in the constructor;
 * getters expose the identifier, the name and the Android link.
 */
using UnityEngine;

public class DranevexGameInfo
{
    private string Id;
    private string Name;
    private string GameUrlAndroid;
    private string GameUrlIos;

    public DranevexGameInfo(string id, string name, string gameUrlAndroid, string gameUrlIos)
    {
        Id = id;
        Name = name;
        GameUrlAndroid = gameUrlAndroid;
        GameUrlIos = gameUrlIos;
    }

    public string getName()
    {
        return Name;
    }

    public string getId()
    {
        return Id;
    }

    public string getGameUrl()
    {
        return GameUrlAndroid;
    }
}
