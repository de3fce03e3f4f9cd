/*
 * Plays the game's scene from tests by sending text commands to a GameHost and reading widgets
 * back by their scene path. The constructor sets the store, platform, save folder and HTTP proxy
 * before a test body runs. A test can therefore change those, or write PlayerPrefs as earlier
 * progress, before calling Start, which builds the host on that folder. Helpers such as Play,
 * Type, Solve and Continue are built from click and wait commands, while Slots, Text and Shown
 * read the result. Dispose asserts that the player loop recorded no errors, then deletes the
 * folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SimpleJSON;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example's scene, as a player would: taps, the back key and time.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Each test instance gets its own new temporary folder, so saves from one test never reach
    /// another.
    /// </summary>
    protected readonly string save = Directory.CreateTempSubdirectory().FullName;
    protected GameHost game;

    protected GameTest()
    {
        GameManager.STORE_TYPE = GameManager.STORE.AppStore;
        Application.platform = RuntimePlatform.Android;
        // Saves made before Start are the player's earlier progress.
        Application.persistentDataPath = save;
        // The constructor runs for every test, so a test that swaps DefaultProxy for another
        // address does not affect the tests after it.
        HttpClient.DefaultProxy = FakeInternet.proxy;
    }

    /// <summary>Starts the game, or starts it again on the same saves.</summary>
    protected void Start()
    {
        game = new GameHost(save);
        // Half a second of game time passes before the test's first command.
        game.Wait(0.5f);
    }

    protected void Do(params string[] commands)
    {
        // Each command's output is written to TextWriter.Null, so it is discarded.
        foreach (string command in commands) game.Execute(command, TextWriter.Null);
    }

    protected bool Shown(string path)
    {
        GameObject go = game.Find(path);
        // A path that finds nothing counts as not shown instead of throwing, so tests can assert
        // that something is absent.
        return go != null && go.activeInHierarchy;
    }

    /// <summary>
    /// Unlike Shown, Text and Picture throw if the path is missing or has no such component.
    /// </summary>
    protected string Text(string path) { return game.Find(path).GetComponent<UILabel>().text; }

    protected string Picture(string path) { return game.Find(path).GetComponent<UITexture>().mainTexture.name; }

    /// <summary>
    /// This throws when no URL has been opened yet; tests check that case with Assert.Empty on
    /// openedURLs instead.
    /// </summary>
    protected string LastUrl { get { return Application.openedURLs[Application.openedURLs.Count - 1]; } }

    protected void Play(string packButton = "MainPack")
    {
        Do("click GameMenuContent/PlayBtn", "click GamePackContent/" + packButton);
    }

    protected static string Answer(string pack, int level)
    {
        // Reads the "name" field of the level at that index from the pack's data resource. That
        // field is the text Solve types.
        return JSON.Parse(((TextAsset)Resources.Load(pack + "/data", typeof(TextAsset))).text)[level]["name"];
    }

    /// <summary>Taps a shown tile for each letter.</summary>
    protected void Type(string letters)
    {
        Transform tiles = game.Find("GamePlayContent/BottomArea").transform;
        // Each letter clicks the first active tile whose OptChar label matches, then breaks, so a
        // repeated letter uses a different tile each time. A letter with no active tile is skipped
        // silently.
        foreach (char letter in letters)
            for (int i = 0; i < tiles.childCount; i++)
            {
                Transform tile = tiles.GetChild(i);
                if (!tile.gameObject.activeSelf || tile.Find("OptChar").GetComponent<UILabel>().text != letter.ToString()) continue;
                Do("click GamePlayContent/BottomArea/" + tile.name);
                break;
            }
    }

    /// <summary>The letters in the answer slots, "_" for an empty one.</summary>
    protected string Slots()
    {
        StringBuilder letters = new StringBuilder();
        foreach (string line in new[] { "FirstLineCont", "SecondLineCont" })
        {
            Transform slots = game.Find("GamePlayContent/MiddleArea/AnswerArea/" + line).transform;
            for (int i = 0; i < slots.childCount; i++)
            {
                string letter = slots.GetChild(i).Find("AnsChar").GetComponent<UILabel>().text;
                // Example: a six-letter answer with only first-line slots and nothing typed reads
                // "______||", because the empty second line still adds its "|".
                letters.Append(letter.Length > 0 ? letter : "_");
            }
            letters.Append("|");
        }
        return letters.ToString();
    }

    protected void Solve(string pack, int level)
    {
        Type(Answer(pack, level));
        // The wait comes before tests read the game-over prefab's AnswerTxt or click Continue.
        Do("wait 0.5");
    }

    protected void Continue()
    {
        Do("click GamePlayContent/GameOverPrefab(Clone)/ContinueBtn", "wait 0.5");
    }

    public void Dispose()
    {
        // If this assertion throws, the Delete below does not run and the save folder stays on
        // disk.
        Assert.Empty(PlayerLoop.errors);
        Directory.Delete(save, true);
    }
}

/// <summary>
/// The internet, for the one address the game checks (www.google.com): a proxy on this machine
/// that answers every request with 200.
/// </summary>
static class FakeInternet
{
    /// <summary>
    /// The field is initialised once, the first time the class is used, so every test shares the
    /// same listener.
    /// </summary>
    public static readonly WebProxy proxy = Listen();

    static WebProxy Listen()
    {
        // Port 0 lets the operating system pick a free port, which is read back from LocalEndpoint
        // when the proxy address is built.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Task.Run(async () =>
        {
            // The loop serves connections one at a time for the life of the process. Each client
            // is disposed when its reply has been sent.
            while (true)
                using (TcpClient client = await listener.AcceptTcpClientAsync())
                {
                    NetworkStream stream = client.GetStream();
                    byte[] buffer = new byte[4096];
                    string request = string.Empty;
                    int read = 1;
                    // `read` starts at 1 so the loop runs at least once. Reading stops at the
                    // blank line that ends the headers, or when the peer closes and a read returns
                    // 0; any body is ignored.
                    while (read > 0 && !request.Contains("\r\n\r\n"))
                    {
                        read = await stream.ReadAsync(buffer);
                        request += Encoding.ASCII.GetString(buffer, 0, read);
                    }
                    // Content-Length 2 matches the two-byte body "ok". Connection: close tells the
                    // client the socket will not be reused.
                    await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok"));
                }
        });
        return new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
    }
}
