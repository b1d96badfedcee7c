/*
 * Checks the secure value wrappers and SerializableDictionary by sending each through Unity's
 * JsonUtility and reading the result back. Each type must convert implicitly to and from its plain
 * value, and must also rebuild itself from its own JSON.
 */
using OblaRix;
using UnityEngine;
using WB_Json;
using Xunit;

public class OblaRixTests
{
    /// <summary>
    /// Serializes with JsonUtility, then parses the text into a JSONNode. Tests can then inspect
    /// its fields or pass it to a wrapper's JSONNode constructor.
    /// </summary>
    static JSONNode Json(object value) { return JSON.Parse(JsonUtility.ToJson(value)); }

    [Fact]
    public void EachSecureValueReadsBackAndRoundTripsThroughItsJson()
    {
        INT i = -123456;
        Assert.Equal(-123456, (int)i);
        Assert.Equal(-123456, (int)new INT(Json(i)));
        // Pre-increment must return a wrapper that holds the value plus one, so -123456 becomes
        // -123455.
        Assert.Equal(-123455, (int)(++i));

        LONG l = 9876543210L;
        Assert.Equal(9876543210L, (long)l);
        Assert.Equal(9876543210L, (long)new LONG(Json(l)));
        Assert.True(new LONG(9876543210L).Equals(l));

        FLOAT f = 2.75f;
        Assert.Equal(2.75f, (float)f);
        Assert.Equal(2.75f, (float)new FLOAT(Json(f)));
        // Converting FLOAT to LONG drops the fraction here, so 2.75 reads back as 2.
        Assert.Equal(2L, (long)(LONG)f);

        BOOL t = true, n = false;
        Assert.True(new BOOL(Json(t)));
        Assert.False(new BOOL(Json(n)));
    }

    class Scores : SerializableDictionary<string, int> { }

    [Fact]
    public void ASerializableDictionaryComesBackFromItsSerializedArrays()
    {
        var scores = SerializableDictionary<string, int>.New<Scores>();
        scores.dictionary["gold"] = 5;
        scores.dictionary["soul"] = 7;
        JSONNode json = Json(scores);
        Assert.Equal("gold", json["keys"][0].Value);
        Assert.Equal(7, json["values"][1].AsInt);
        // Clearing the dictionary first proves that OnAfterDeserialize rebuilds it from the
        // serialized keys and values arrays alone, pairing them by index.
        scores.dictionary = null;
        scores.OnAfterDeserialize();
        Assert.Equal(5, scores.dictionary["gold"]);
        Assert.Equal(7, scores.dictionary["soul"]);
    }
}
