// The host's part, what the Unity editor's scene and player would do: builds the scene of
// ../shared/JOBS.md in code, runs frames, keeps the player between the track's walls, delivers the
// collisions of falling obstacles and coins, and reads the scene out as one status line.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameScene
{
    /// <summary>
    /// One second of Wait is 50 such frames.
    /// </summary>
    public const float FrameTime = 0.02f;
    /// <summary>
    /// Program accepts only these words as button commands, and calls each by reflection on
    /// karakter when karakter has a public method of that name, otherwise on Market.
    /// </summary>
    public static readonly string[] Buttons = { "oyunabasla", "sagbas", "sagcek", "solbas", "solcek", "pause", "pausedevam", "anamenuyedon",
        "marketac", "marketkapa", "karakterileri", "karakterGeri", "satınal", "karaktersec", "IAP_ac", "IAP_kapa", "Oyundançık" };

    public GameObject player, ground;
    public Rigidbody body;
    public karakter kr;
    public Market market;
    public SpManager spawner;
    readonly List<GameObject> panels = new List<GameObject>();
    readonly List<Text> texts = new List<Text>();

    // Lane i's x; the lanes are one unit apart across the track, whose walls stand at the outer lanes.
    public static float Lane(int i) => i - 2.5f;
    /// <summary>
    /// The inverse of Lane: Lane(3) = 0.5 gives Round(3.0) = 3, while an x midway between lanes,
    /// such as 0, gives 2.5, which Mathf.Round rounds to the even 2.
    /// </summary>
    public static float LaneOf(GameObject thing) => Mathf.Round(thing.transform.position.x + 2.5f);

    // The live obstacles and coins.
    static IEnumerable<GameObject> Dropped => Engine.objects.Where(o => o.tag == "engel" || o.tag == "para");

    /// <summary>
    /// The constructor enrols the object in Engine.objects, and a hidden one gets no Start, Update
    /// or gravity from Engine.Frame until it is shown.
    /// </summary>
    static GameObject Place(string name, Vector3 position, bool shown = true)
    {
        var thing = new GameObject(name);
        thing.transform.position = position;
        thing.SetActive(shown);
        return thing;
    }

    GameObject Panel(string name, bool shown = false)
    {
        var panel = Place(name, Vector3.zero, shown);
        panels.Add(panel);
        return panel;
    }

    GameObject[] Panels(string name, int count) => Enumerable.Range(0, count).Select(i => Panel(name + i)).ToArray();

    Text Label(string name)
    {
        var label = new GameObject(name).AddComponent<Text>();
        texts.Add(label);
        return label;
    }

    /// <summary>
    /// Taken back out of Engine.objects, the prefab never runs, falls or gets collisions; only its
    /// Instantiate copies do, each with its own Rigidbody (gravity on) and the EngelKod values set
    /// here.
    /// </summary>
    static GameObject Prefab(string name, string tag, bool timed, GameObject particle)
    {
        var prefab = new GameObject(name) { tag = tag };
        Engine.objects.Remove(prefab);
        prefab.AddComponent<Rigidbody>();
        var engel = prefab.AddComponent<EngelKod>();
        engel.NesneyiYoket = timed;
        engel.yokOlmaSüresi = 4;
        engel.particle = particle;
        return prefab;
    }

    // A new scene in place of the old; PlayerPrefs stay. The first frame runs every Start.
    public static GameScene Build()
    {
        // Must come before any new GameObject, because constructors add themselves to
        // Engine.objects, and Reset empties that list along with the previous scene's timers.
        Engine.Reset();
        var scene = new GameScene();
        scene.ground = new GameObject("Zemin") { tag = "zemin" };
        scene.player = Place("Oyuncu", new Vector3(0, 0.383f, -0.98f));
        scene.body = scene.player.AddComponent<Rigidbody>();
        // Gravity off keeps the player at y 0.383, the height every hit test in Physics measures
        // from.
        scene.body.useGravity = false;
        var kr = scene.kr = scene.player.AddComponent<karakter>();
        var market = scene.market = scene.player.AddComponent<Market>();
        var spawner = scene.spawner = new GameObject("SpawnYönetici").AddComponent<SpManager>();

        kr.güç = 10;
        kr.spmngr = spawner;
        kr.AnaMenüPanel = scene.Panel("AnaMenü", true);
        kr.GameOverPanel = scene.Panel("GameOver");
        kr.YüksekSkorYıldız = scene.Panel("YüksekSkorYıldız");
        kr.pausepanel = scene.Panel("Pause");
        kr.altintxt = scene.Label("altin");
        kr.oyundankazanilanaltintxt = scene.Label("kazanilan");
        kr.skortxt = scene.Label("sonskor");
        kr.yüksekskortxt = scene.Label("yuksekskor");

        market.kamera = Place("Kamera", new Vector3(0, 1.91f, 6.78f)).transform;
        market.kamera.rotation = Quaternion.Euler(0, 180, 0);
        market.MarketAdası = scene.Panel("MarketAdası");
        market.MarketPanel = scene.Panel("MarketPanel");
        market.ıappanel = scene.Panel("IAP");
        market.TümHepsi = scene.Panel("TümHepsi", true);
        market.satınalbuton = scene.Panel("SatınAl");
        market.karakterler = scene.Panels("Karakter", 3);
        market.magzakarakterler = scene.Panels("Vitrin", 3);
        market.secilitxt = scene.Label("secili");
        market.fiyattxt = scene.Label("fiyat");

        spawner.engelolusmasüresi = 2.6f;
        spawner.kacengel = new int[6];
        spawner.kr = kr;
        spawner.skortxt = scene.Label("skor");
        // Six points at x −2.5 to 2.5, height 5, at the player's depth. An object dropped from
        // there needs 45 frames (0.9 s) to reach the player's hit height of 0.983.
        spawner.SpanwPoint = Enumerable.Range(0, 6).Select(i => Place("Nokta" + i, new Vector3(Lane(i), 5, -0.98f)).transform).ToArray();
        spawner.ünlemler = Enumerable.Range(0, 6).Select(i => Place("Ünlem" + i, Vector3.zero, false)).ToArray();
        spawner.paraünlemler = Enumerable.Range(0, 6).Select(i => Place("ParaÜnlem" + i, Vector3.zero, false)).ToArray();
        spawner.haritalar = scene.Panels("Harita", 3);
        spawner.haritalar[0].SetActive(true);
        var effect = new GameObject("Efekt");
        // Kept out of the scene like the prefabs; all three prefabs share this one effect object.
        Engine.objects.Remove(effect);
        spawner.engeller = new[] { Prefab("Engel0", "engel", false, effect), Prefab("Engel1", "engel", false, effect) };
        spawner.paraObje = Prefab("Para", "para", true, effect);

        scene.Wait(FrameTime);
        return scene;
    }

    /// <summary>
    /// Runs Round(seconds / 0.02) frames, so 1.1 s is 55 frames and a span under half a frame runs
    /// none. Movement and timers come first each frame, so the contact checks see this frame's
    /// positions.
    /// </summary>
    public void Wait(float seconds)
    {
        for (int frame = 0; frame < Mathf.Round(seconds / FrameTime); frame++)
        {
            Engine.Frame(FrameTime);
            Physics();
        }
    }

    /// <summary>
    /// Each side's behaviours get OnCollisionEnter with the other. A side with no such method, such
    /// as the ground, ignores it, because Engine.Call skips methods it cannot find.
    /// </summary>
    static void Collide(GameObject a, GameObject b)
    {
        a.SendMessage("OnCollisionEnter", new Collision { gameObject = b });
        b.SendMessage("OnCollisionEnter", new Collision { gameObject = a });
    }

    // A falling obstacle or coin meets the player when it comes down to the player's height in the
    // player's lane; else it lands on the ground, where a coin stays and can still be walked into.
    void Physics()
    {
        var at = player.transform.position;
        // Clamping and zeroing the whole velocity stop the player at the wall: an x of 2.7 becomes
        // 2.5, and motion resumes only when a push adds velocity again.
        if (System.Math.Abs(at.x) > 2.5f)
        {
            at.x = System.Math.Clamp(at.x, -2.5f, 2.5f);
            player.transform.position = at;
            body.velocity = Vector3.zero;
        }
        // Copied first, because a collision handler that calls Destroy removes objects from
        // Engine.objects, which would break a live enumeration.
        foreach (var thing in Dropped.ToList())
        {
            var position = thing.transform.position;
            var fall = thing.GetComponent<Rigidbody>();
            // With the player at y 0.383 the hit height is 0.983 and there is no lower bound, so a
            // coin lying on the ground still meets a player who moves into its lane. Less than 0.5
            // sideways matches at most one lane.
            if (position.y <= at.y + 0.6f && System.Math.Abs(position.x - at.x) < 0.5f)
            {
                Collide(player, thing);
            }
            else if (fall.velocity.y < 0 && position.y <= 0.5f)
            {
                fall.velocity = Vector3.zero;
                fall.useGravity = false;
                Collide(thing, ground);
            }
        }
    }

    /// <summary>
    /// Indices of the shown signs, such as "1,4" when signs 1 and 4 are shown, or "" when none are.
    /// </summary>
    public static string Lanes(GameObject[] signs) => string.Join(",", Enumerable.Range(0, signs.Length).Where(i => signs[i].activeSelf));

    public string Status()
    {
        var live = Dropped.Select(o => $"{o.tag} {LaneOf(o)}@{o.transform.position.y:0.0}");
        return $"shown: {string.Join(" ", panels.Where(p => p.activeSelf).Select(p => p.name))} | "
            + string.Join(" ", texts.Select(t => $"{t.gameObject.name}=\"{t.text}\""))
            + $" | x={player.transform.position.x:0.00} | warned [{Lanes(spawner.ünlemler)}] coins [{Lanes(spawner.paraünlemler)}]"
            + $" | live: {string.Join(", ", live)}";
    }
}
