/*
 * Xunit tests that drive each script through the stubbed engine as the host would. Each test
 * builds objects, sets inspector values directly or by reflection, steps frames, sends messages or
 * presses buttons, then checks transforms, log lines, blend weights or files. The constructor
 * clears the static PlayerLoop.Objects and routes Console output and errors into two
 * StringWriters. That way each test starts from an empty scene and can read what Debug.Log and
 * Debug.LogError printed. xUnit makes a new instance for each test and runs one class's tests one
 * at a time, which this shared static state depends on. PlayerLoop's frame count and time are not
 * reset, so tests count frames from their own start.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The scripts run as the host runs them: objects, inspector values, frames, messages and buttons.
public class ScriptTests {
    /// <summary>
    /// Receives Debug.Log output, one line per message; the animation test counts these lines.
    /// </summary>
    private readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Receives Debug.LogError output; the last test splits it into lines to compare the messages
    /// in order.
    /// </summary>
    private readonly StringWriter errors = new StringWriter();

    public ScriptTests() {
        PlayerLoop.Objects.Clear();
        System.Console.SetOut(log);
        System.Console.SetError(errors);
    }

    /// <summary>
    /// The default step of 0.25 s makes four frames one second of script time; Frames(8), for
    /// example, covers 2 s.
    /// </summary>
    private static void Frames(int count, float deltaTime = 0.25f) {
        for (int i = 0; i < count; i++) {
            PlayerLoop.Frame(deltaTime);
        }
    }

    // The inspector sets private [SerializeField] fields.
    private static void SetField(object target, string name, object value) {
        // GetField with NonPublic and Instance finds only fields declared on the script's own
        // type. A wrong name gives null, and SetValue then throws, failing the test during setup.
        target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    /// <summary>
    /// Compares each axis to three decimal places, which absorbs float error from the matrix and
    /// quaternion maths of the stubbed Transform.
    /// </summary>
    private static void AssertAt(float x, float y, float z, Vector3 v) {
        Assert.Equal(x, v.x, 3);
        Assert.Equal(y, v.y, 3);
        Assert.Equal(z, v.z, 3);
    }

    /// <summary>
    /// Single throws unless exactly one object named name + "(Clone)" exists, so each use also
    /// checks that only one copy was made.
    /// </summary>
    private static GameObject Clone(string name) {
        return PlayerLoop.Objects.Single(o => o.name == name + "(Clone)");
    }

    [Theory]
    [InlineData(false, 3)]
    [InlineData(true, 2)]
    public void RandomAnimationPlayer_PlaysClipsAtRandomSpeedAndWaitsLengthOverSpeed(bool fade, int picks) {
        // Idle (3 s) is played and made current by one frame before the script is added, so the
        // script first finds a state whose length belongs to none of the clips it can pick.
        GameObject dancer = new GameObject("Dancer");
        Animator animator = dancer.AddComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Idle", length = 3f } } };
        animator.Play("Idle");
        Frames(1);
        // Replacing the controller leaves the animator's current state at Idle; only Walk and Run,
        // each 1 s long, can be picked from now on.
        animator.runtimeAnimatorController = new RuntimeAnimatorController {
            animationClips = new[] { new AnimationClip { name = "Walk", length = 1f }, new AnimationClip { name = "Run", length = 1f } }
        };
        RandomAnimationPlayer player = dancer.AddComponent<RandomAnimationPlayer>();
        // Equal minimum and maximum fix the speed at 2 and the delay at 0.5 s, so random draws
        // cannot shift the timing the assertions count on.
        player.MinSpeedMultiplier = player.MaxSpeedMultiplier = 2f;
        player.FlagFade = fade;
        player.MinTransitionDelay = player.MaxTransitionDelay = 0.5f;

        // Each clip waits a frame for the new state, then 1 s / 2, not the 3 s / 2 of Idle; with
        // fade 0.5 s more. Two seconds of frames.
        Frames(8);

        // A current length of 1 shows that a 1 s clip, not Idle, is playing after the two seconds.
        // The count of Walk and Run log lines is then 5 without fade and 4 with it.
        Assert.Equal(2f, animator.speed);
        Assert.Equal(1f, animator.GetCurrentAnimatorStateInfo(0).length);
        Assert.Equal(2 + picks, log.ToString().Split('\n').Count(l => l.Trim() == "Walk" || l.Trim() == "Run"));
    }

    [Theory]
    [InlineData(RandomSpwaner.SO.Start, 1)]
    [InlineData(RandomSpwaner.SO.OnEnable, 1)]
    [InlineData(RandomSpwaner.SO.None, 0)]
    public void RandomSpwaner_SpawnsOnItsTriggerAtPosUnderParent(RandomSpwaner.SO trigger, int spawned) {
        // The parent sits at x = 10, so a clone placed by local offset would land at (11, 2, 3)
        // and fail the check at (1, 2, 3).
        GameObject parent = new GameObject("Parent");
        parent.transform.localPosition = new Vector3(10f, 0f, 0f);
        GameObject spawnerObject = new GameObject("Spawner");
        // Deactivating first means AddComponent sends no OnEnable, so the trigger set by SetField
        // is already in place when SetActive(true) sends it.
        spawnerObject.SetActive(false);
        RandomSpwaner spawner = spawnerObject.AddComponent<RandomSpwaner>();
        spawner.Obj = new[] { new GameObject("Cube") };
        spawner.pos = new Vector3(1f, 2f, 3f);
        spawner.parentTransform = parent.transform;
        SetField(spawner, "StartOnEnable", trigger);
        spawnerObject.SetActive(true);
        // One frame runs Start; by now the Start and OnEnable cases each expect one child under
        // the parent, and the None case none.
        Frames(1);
        Assert.Equal(spawned, parent.transform.Cast<Transform>().Count());

        // OnClick spawns at once, outside any frame, because Instantiate is not deferred; the
        // newest child is last in the parent's list.
        spawner.OnClick();

        Transform clone = parent.transform.Cast<Transform>().Last();
        Assert.Equal(spawned + 1, parent.transform.Cast<Transform>().Count());
        Assert.Equal("Cube(Clone)", clone.name);
        AssertAt(1f, 2f, 3f, clone.position);
    }

    [Fact]
    public void RandomSpwaner_WithEmptyObj_SpawnsNothing() {
        RandomSpwaner spawner = new GameObject("Spawner").AddComponent<RandomSpwaner>();
        // An empty array checks that OnClick neither throws nor instantiates: afterwards the scene
        // holds only the spawner's own object.
        spawner.Obj = new GameObject[0];
        spawner.OnClick();
        Assert.Single(PlayerLoop.Objects);
    }

    [Fact]
    public void RandomSpwanerB_SpawnsAtItsPositionWithPrefabRotation() {
        GameObject prefab = new GameObject("Tree");
        // The prefab's own 90° yaw is expected on the clone, and the spawner's position (4, 5, 6)
        // as the clone's world position, after Start on frame 1.
        prefab.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
        GameObject spawner = new GameObject("SpawnerB");
        spawner.transform.localPosition = new Vector3(4f, 5f, 6f);
        spawner.AddComponent<RandomSpwanerB>().Obj = new[] { prefab };
        Frames(1);
        AssertAt(4f, 5f, 6f, Clone("Tree").transform.position);
        AssertAt(0f, 90f, 0f, Clone("Tree").transform.rotation.eulerAngles);
    }

    [Theory]
    [InlineData(Shooting_Particle_Particle.StrParent.None, null)]
    [InlineData(Shooting_Particle_Particle.StrParent.This, "Target")]
    [InlineData(Shooting_Particle_Particle.StrParent.Parent, "Holder")]
    public void ShootingHit_SubtractsAttackPointAndSpawnsEffectAtTarget(Shooting_Particle_Particle.StrParent strParent, string parentName) {
        GameObject holder = new GameObject("Holder");
        GameObject target = new GameObject("Target");
        // The target is parented before its local values are set, and the holder sits at the
        // origin, so its world position (0, 1, 2) and yaw 30° equal its local ones.
        target.transform.SetParent(holder.transform);
        target.transform.localPosition = new Vector3(0f, 1f, 2f);
        target.transform.localEulerAngles = new Vector3(0f, 30f, 0f);
        Shooting_Particle_Target hp = target.AddComponent<Shooting_Particle_Target>();
        GameObject particle = new GameObject("Particle");
        Shooting_Particle_Particle hit = particle.AddComponent<Shooting_Particle_Particle>();
        hit.AttackPoint = 30;
        hit.prefabObject = new GameObject("Spark");
        // strParent is private, so SetField sets it; the three cases expect the sparks at the
        // scene root, under the target or under the target's parent.
        SetField(hit, "strParent", strParent);

        // Three messages name the target and one names the holder, which has no
        // Shooting_Particle_Target. With AttackPoint 30, the target must end at HitPoint 10 with
        // three sparks.
        particle.SendMessage("OnParticleCollision", target);
        particle.SendMessage("OnCollisionEnter", new Collision { gameObject = target });
        particle.SendMessage("OnCollisionStay", new Collision { gameObject = target });
        particle.SendMessage("OnParticleCollision", holder);

        Assert.Equal(10, hp.HitPoint);
        GameObject[] sparks = PlayerLoop.Objects.Where(o => o.name == "Spark(Clone)").ToArray();
        Assert.Equal(3, sparks.Length);
        // s.transform.parent?.name is null for a spark at the scene root, which matches the None
        // case's null.
        Assert.All(sparks, s => Assert.Equal(parentName, s.transform.parent?.name));
        AssertAt(0f, 1f, 2f, sparks[0].transform.position);
        AssertAt(0f, 30f, 0f, sparks[0].transform.rotation.eulerAngles);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ShootingTarget_AtZeroHitPoint_SpawnsOnceActivatesAndDestroysItselfWithFlag(bool flagDestroy) {
        GameObject holder = new GameObject("Holder");
        GameObject target = new GameObject("Target");
        target.transform.SetParent(holder.transform);
        target.transform.localPosition = new Vector3(3f, 0f, 0f);
        Shooting_Particle_Target hp = target.AddComponent<Shooting_Particle_Target>();
        hp.HitPoint = 10;
        hp.FlagChild = true;
        hp.FlagDestroy = flagDestroy;
        hp.MakePrefabObject = new GameObject("Debris");
        hp.TrueObject = new GameObject("Next");
        hp.TrueObject.SetActive(false);
        // After one frame at HitPoint 10, the target still exists and TrueObject is still
        // inactive.
        Frames(1);
        Assert.True(target);
        Assert.False(hp.TrueObject.activeSelf);

        // Two frames follow. Clone's Single also checks that only one Debris was made in them, and
        // HitPoint is expected to end at 0, not −5.
        hp.HitPoint = -5;
        Frames(2);

        Assert.Equal(0, hp.HitPoint);
        // Debris under the holder is not a child of the target, so removing a destroyed target,
        // which also removes its children, leaves the debris in place.
        Assert.Equal(holder.transform, Clone("Debris").transform.parent);
        AssertAt(3f, 0f, 0f, Clone("Debris").transform.position);
        Assert.True(hp.TrueObject.activeSelf);
        // !hp is true once the loop has marked the component destroyed, so this equals FlagDestroy
        // in both cases.
        Assert.Equal(flagDestroy, !hp);
    }

    [Fact]
    public void Stage043A_BlendsListedShapesToTargetAndOthersToSharedValue() {
        Mesh mesh = new Mesh();
        mesh.blendShapeNames.AddRange(new[] { "Smile", "Blink", "Angry" });
        GameObject face = new GameObject("Face");
        SkinnedMeshRenderer renderer = face.AddComponent<SkinnedMeshRenderer>();
        renderer.sharedMesh = mesh;
        // Blink starts at 50 and Angry at 100, so the later zeros show that shapes outside
        // targetSettings are driven down as well.
        renderer.SetBlendShapeWeight(1, 50f);
        renderer.SetBlendShapeWeight(2, 100f);
        Stage043A stage = face.AddComponent<Stage043A>();
        stage.targetRenderer = renderer;
        stage.targetSettings.Add(new Stage043A.BlendShapeSetting { name = "Smile", targetValue = 100f });
        // "Missing" names no blend shape, and the second Stage043A has no renderer. The frames
        // must still pass without an exception, since Send rethrows whatever a handler throws.
        stage.targetSettings.Add(new Stage043A.BlendShapeSetting { name = "Missing", targetValue = 30f });
        new GameObject("NoRenderer").AddComponent<Stage043A>();

        Frames(1);
        // 15.625 = 100 × (3t² − 2t³) with t = 0.25: 3 × 0.0625 − 2 × 0.015625 = 0.15625, the
        // SmoothStep value a quarter of the way through.
        Assert.Equal(15.625f, renderer.GetBlendShapeWeight(0), 3);
        Frames(3);
        Assert.Equal(new[] { 100f, 0f, 0f }, Enumerable.Range(0, 3).Select(renderer.GetBlendShapeWeight));

        // StartTransition(40) keeps Smile at its target and moves the two other shapes to 40
        // within three more frames.
        stage.StartTransition(40f);
        Frames(3);
        Assert.Equal(new[] { 100f, 40f, 40f }, Enumerable.Range(0, 3).Select(renderer.GetBlendShapeWeight));
    }

    // Root(A(A1), B): children at x = name length, y 0.5, scale 2.
    private static GameObject Hierarchy() {
        GameObject root = new GameObject("Root");
        root.transform.localPosition = new Vector3(1f, 2f, 3f);
        // Root keeps scale 1, so its saved line is expected as 1,2,3,0,90,0,1,1,1.
        root.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
        Transform a = null;
        foreach (string name in new[] { "A", "A1", "B" }) {
            Transform t = new GameObject(name).transform;
            // Each child is parented before its local values are set, so SetParent's world-keeping
            // has nothing to preserve. a keeps the first transform made, A, which A1 then joins.
            t.SetParent(name == "A1" ? a : root.transform);
            t.localPosition = new Vector3(name.Length, 0.5f, 0f);
            t.localEulerAngles = new Vector3(0f, 0f, 0f);
            t.localScale = new Vector3(2f, 2f, 2f);
            a = a ?? t;
        }
        return root;
    }

    [Fact]
    public void TransformSave_AfterWaitFrame_WritesHierarchyPreOrderReplacingOldFile() {
        string file = Path.GetTempFileName();
        // Five old lines are written first, so a file of four lines afterwards shows the old
        // content was replaced, not appended to or partly overwritten.
        File.WriteAllText(file, "old\nold\nold\nold\nold\n");
        TransformSave save = new GameObject("Saver").AddComponent<TransformSave>();
        save.filePath = file;
        save.targetObject = Hierarchy();
        save.FlagStart = true;
        save.WaitFrame = 2;

        // With WaitFrame 2, nothing is written in the first two frames; the file appears after the
        // third.
        Frames(2);
        Assert.StartsWith("old", File.ReadAllText(file));
        Frames(1);

        string[] lines = File.ReadAllLines(file);
        // Four lines in pre-order: Root, then A (x 1), A1 (x 2, the length of its name) and B (x
        // 1). Each line holds local position, Euler angles and scale as nine comma-separated
        // numbers.
        Assert.Equal(4, lines.Length);
        Assert.Equal(new[] { "1", "2", "3", "0", "90", "0", "1", "1", "1" }, lines[0].Split(','));
        Assert.Equal(new[] { "1", "0.5", "0" }, lines[1].Split(',').Take(3));
        Assert.Equal("2", lines[2].Split(',')[0]);
        Assert.Equal("1,0.5,0,0,0,0,2,2,2", lines[3]);
    }

    [Fact]
    public void TransformLoad_RestoresSavedHierarchy() {
        string file = Path.GetTempFileName();
        GameObject root = Hierarchy();
        TransformSave save = root.AddComponent<TransformSave>();
        TransformLoad load = root.AddComponent<TransformLoad>();
        save.filePath = load.filePath = file;
        save.targetObject = load.targetObject = root;
        save.subA();
        // Every object in the scene is scrambled; the constructor's clear means only Root, A, A1
        // and B are touched.
        foreach (GameObject o in PlayerLoop.Objects) {
            o.transform.localPosition = new Vector3(9f, 9f, 9f);
            o.transform.localEulerAngles = new Vector3(10f, 20f, 30f);
            o.transform.localScale = new Vector3(3f, 3f, 3f);
        }

        load.subB();

        Transform a1 = PlayerLoop.Objects.Single(o => o.name == "A1").transform;
        AssertAt(1f, 2f, 3f, root.transform.localPosition);
        // The angles come back through Quaternion.eulerAngles, so (0, 90, 0) also checks the round
        // trip through the file and Euler conversion.
        AssertAt(0f, 90f, 0f, root.transform.localEulerAngles);
        AssertAt(2f, 0.5f, 0f, a1.localPosition);
        AssertAt(0f, 0f, 0f, a1.localEulerAngles);
        AssertAt(2f, 2f, 2f, a1.localScale);
    }

    [Fact]
    public void TransformSaveAndLoad_LogErrors_WithoutTargetOrFile() {
        // A random name in the temp folder that, unlike one from GetTempFileName, is never
        // created, so the load finds no file.
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        TransformSave save = new GameObject("Saver").AddComponent<TransformSave>();
        TransformLoad load = save.gameObject.AddComponent<TransformLoad>();
        save.filePath = load.filePath = file;

        // Save and load, both without targetObject, each log the same error; once a target is set,
        // load reaches the file check and logs its own message.
        save.subA();
        load.subB();
        load.targetObject = save.gameObject;
        load.subB();

        // The failed save must not have created the file.
        Assert.False(File.Exists(file));
        Assert.Equal(new[] { "Target object is not assigned.", "Target object is not assigned.", "File is not Exist." }, errors.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries));
    }
}
