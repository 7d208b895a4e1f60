/*
 * Makes the name shown for a player who has not set one: "Driver" and five digits taken from the
 * seed (the device id when none is given), so the same device always gets the same name.
 */
using UnityEngine;

public class DefaultNameGenerator
{
    public string GetGeneratedName(string seed)
    {
        var source = seed ?? SystemInfo.deviceUniqueIdentifier;
        var hash = 0;
        foreach (var c in source)
        {
            hash = (hash * 31 + c) % 100000;
        }

        return "Driver" + hash.ToString("D5");
    }
}
