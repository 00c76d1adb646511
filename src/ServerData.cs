/*
 * Holds the details of one server entry along with its ping figures.
 */
using System;
using UnityEngine;

public class ServerData
{
    public int Index;
    public object ID;
    public object Owner;
    public string Name;
    public int Mode;
    public int DefaultDictionary;
    public string CustomDictionaryName;
    public long CustomDictionarySize;
    public int CurrPlayers;
    public int MaxPlayers;

    public int Ping;
    public int PingCount;
    public float PingTime;

    public ServerData(
        int Index,
        object ID,
        object Owner,
        string Name,
        int Mode,
        int DefaultDictionary,
        string CustomDictionaryName,
        long CustomDictionarySize,
        int CurrPlayers,
        int MaxPlayers)
    {
        this.Index = Index;
        this.ID = ID;
        this.Owner = Owner;
        this.Name = Name;
        this.Mode = Mode;
        this.DefaultDictionary = DefaultDictionary;
        this.CustomDictionaryName = CustomDictionaryName;
        this.CustomDictionarySize = CustomDictionarySize;
        this.CurrPlayers = CurrPlayers;
        this.MaxPlayers = MaxPlayers;

        // Ping and PingTime start at -1 and PingCount at 0; nothing in this class updates them.
        this.Ping = -1;
        this.PingCount = 0;
        this.PingTime = -1f;
    }
}
