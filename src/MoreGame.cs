/// <summary>
/// One of the studio's other games from the server's list; a link of "*" means not released on that
/// store yet.
/// </summary>
public class MoreGame {

    public string name;
    public string state;
    public string and_link;
    public string ios_link;
    public string wp8_link;
    public string amz_link;
}
