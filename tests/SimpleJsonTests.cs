/*
 * Checks that every pack's level file parses with the expected level count and consistent name
 * fields. It also exercises SimpleJSON arrays: reading past the end, assigning out of range,
 * removing, printing, and the binary layout of serialisation.
 */
using System.IO;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class SimpleJsonTests
{
    [Theory]
    [InlineData("main", 30)]
    [InlineData("batsmen", 10)]
    [InlineData("bowlers", 10)]
    [InlineData("captain", 10)]
    public void TheLevelFilesParse(string pack, int levels)
    {
        JSONNode data = JSON.Parse(((TextAsset)Resources.Load(pack + "/data", typeof(TextAsset))).text);
        Assert.Equal(levels, data.Count);
        for (int i = 0; i < levels; i++)
        {
            // "name" must equal "full_name" with spaces removed, be 1 to 14 characters long, and
            // come with a non-empty "complete_name".
            Assert.Equal(((string)data[i]["full_name"]).Replace(" ", ""), (string)data[i]["name"]);
            Assert.InRange(((string)data[i]["name"]).Length, 1, 14);
            Assert.False(string.IsNullOrEmpty(data[i]["complete_name"]));
        }
    }

    [Fact]
    public void ArraysIndexAddRemovePrintAndSerialize()
    {
        JSONArray array = (JSONArray)JSON.Parse("[\"a\", {\"k\": \"v\"}]");
        // Reading past the end returns a lazy creator instead of throwing, and a key read through
        // it casts to a null string.
        Assert.IsType<JSONLazyCreator>(array[5]);
        Assert.Null((string)array[5]["k"]);
        // Assigning to index 7 of a two-element array appends at index 2, so no gap is left.
        array[7] = "c";
        Assert.Equal("c", (string)array[2]);
        Assert.Equal("[ \"a\", {\"k\" : \"v\"}, \"c\" ]", array.ToString());
        // With an empty indent argument, ToString prints one element per line, each nesting level
        // indented three more spaces.
        Assert.Equal("[ \n   \"a\", \n   { \n      \"k\" : \"v\"\n   }, \n   \"c\"\n]", array.ToString(""));

        JSONNode removed = array.Remove(0);
        Assert.Equal("a", (string)removed);
        // An index past the end returns null. Removing a node that is no longer in the array
        // returns that same node, and the count stays 2.
        Assert.Null(array.Remove(9));
        Assert.Same(removed, array.Remove(removed));
        Assert.Equal(2, array.Count);

        MemoryStream bytes = new MemoryStream();
        array.Serialize(new BinaryWriter(bytes));
        BinaryReader read = new BinaryReader(new MemoryStream(bytes.ToArray()));
        // The layout is an Array tag byte, then the element count as Int32, then each element
        // starting with its own tag. The first element left is the object, tagged Class.
        Assert.Equal((byte)JSONBinaryTag.Array, read.ReadByte());
        Assert.Equal(2, read.ReadInt32());
        Assert.Equal((byte)JSONBinaryTag.Class, read.ReadByte());
    }
}
