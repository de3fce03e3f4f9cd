/// <summary>
/// One level: the answer's letters, the answer as shown in the slots, and the name shown after a win.
/// </summary>
public class LevelData {

    public enum LEVEL_TYPE { BuiltIn, AssetBundlePack }

    public string optName;
    public string ansName;
    public string fullName;
    public LEVEL_TYPE levelType;
}
