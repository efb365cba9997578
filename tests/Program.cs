using System;
using System.Reflection;
using Microsoft.SmallBasic.Library;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Reaches the program's private statics and subroutines, as its own code does.</summary>
static class Player
{
    static readonly Type type = Type.GetType("_SmallBasicProgram, Player", true);

    public static Primitive Get(string field)
    {
        return (Primitive)type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    }

    public static void Set(string field, Primitive value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
    }

    /// <summary>Empties what load() and loadpages() fill, so each test starts from its own data.</summary>
    public static void Reset()
    {
        foreach (var name in new[] { "txt", "img", "object", "sounds", "media", "mediaplayerstats" }) Set(name, "");
        Set("enablelegacy", "False");
    }

    public static void Call(string subroutine)
    {
        type.GetMethod(subroutine, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
    }
}
