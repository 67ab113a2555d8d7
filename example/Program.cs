// The host's part, played here in place of Unity: one scene with each of the eight scripts, their
// inspector values, three seconds of frames, particle hits and the buttons.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Builds one scene in the stubbed engine and gives each script its inspector values. It then runs
// sixty 0.05 s frames through PlayerLoop.Frame, three seconds in all, with a particle hit on every
// tenth frame, and prints what changed. After that it presses the spawner's button, lists the
// clones, and saves, scrambles and reloads the robot's transforms. Each new GameObject joins
// PlayerLoop.Objects when it is constructed, so cube, sphere and the effect prefabs also take part
// in frames. All components are added before the loop, so their Start runs on frame 1.
GameObject cube = new GameObject("Cube");
GameObject sphere = new GameObject("Sphere");

Animator animator = new GameObject("Dancer").AddComponent<Animator>();
animator.runtimeAnimatorController = new RuntimeAnimatorController {
    animationClips = new[] { new AnimationClip { name = "Idle", length = 2f }, new AnimationClip { name = "Walk", length = 1f }, new AnimationClip { name = "Jump", length = 0.5f } }
};
animator.gameObject.AddComponent<RandomAnimationPlayer>();

RandomSpwaner spawner = new GameObject("Spawner").AddComponent<RandomSpwaner>();
spawner.Obj = new[] { cube, sphere };
spawner.pos = new Vector3(0f, 5f, 0f);
spawner.parentTransform = new GameObject("Spawned").transform;
spawner.parentTransform.localPosition = new Vector3(2f, 0f, 0f);
// StartOnEnable is private, so reflection sets it as the inspector would. AddComponent has already
// sent OnEnable by this point, while the field still held its default.
typeof(RandomSpwaner).GetField("StartOnEnable", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(spawner, RandomSpwaner.SO.None);

RandomSpwanerB spawnerB = new GameObject("SpawnerB").AddComponent<RandomSpwanerB>();
spawnerB.transform.localPosition = new Vector3(-3f, 0f, 0f);
spawnerB.Obj = new[] { cube, sphere };

Shooting_Particle_Target target = new GameObject("Target").AddComponent<Shooting_Particle_Target>();
target.transform.localPosition = new Vector3(0f, 0f, 10f);
target.MakePrefabObject = new GameObject("Explosion");
target.TrueObject = new GameObject("NextStage");
// Inactive at first, so the last line can show whether defeating the target switched it on.
target.TrueObject.SetActive(false);
Shooting_Particle_Particle gun = new GameObject("Gun").AddComponent<Shooting_Particle_Particle>();
gun.AttackPoint = 40;
gun.prefabObject = new GameObject("Spark");

Mesh mesh = new Mesh();
mesh.blendShapeNames.AddRange(new[] { "Smile", "Blink", "Angry" });
SkinnedMeshRenderer face = new GameObject("Face").AddComponent<SkinnedMeshRenderer>();
face.sharedMesh = mesh;
// Angry, index 2, starts at 80 and is not listed in targetSettings, so its printed weight shows
// what the script does to shapes outside that list.
face.SetBlendShapeWeight(2, 80f);
Stage043A stage = face.gameObject.AddComponent<Stage043A>();
stage.targetRenderer = face;
stage.targetSettings.Add(new Stage043A.BlendShapeSetting { name = "Smile", targetValue = 100f });
stage.otherShapesTargetValue = 10f;

GameObject robot = new GameObject("Robot");
GameObject arm = new GameObject("Arm");
arm.transform.SetParent(robot.transform);
arm.transform.localPosition = new Vector3(1f, 0.5f, 0f);
TransformSave save = robot.AddComponent<TransformSave>();
TransformLoad load = robot.AddComponent<TransformLoad>();
save.targetObject = load.targetObject = robot;

// A particle hit every half second.
for (int frame = 1; frame <= 60; frame++) {
    PlayerLoop.Frame(0.05f);
    // frame % 10 gives hits at frames 10, 20 … 60, six at most. target turns false once the loop
    // has removed it after a Destroy, which stops further hits.
    if (frame % 10 == 0 && target) {
        gun.gameObject.SendMessage("OnParticleCollision", target.gameObject);
        Console.WriteLine($"hit: Target HitPoint {target.HitPoint}");
    }
}
// target.TrueObject can still be read after removal; only the bool conversion reports the object
// as gone.
Console.WriteLine($"Target gone: {!target}, NextStage active: {target.TrueObject.activeSelf}");
Console.WriteLine($"playing: a state of {animator.GetCurrentAnimatorStateInfo(0).length} s at speed {animator.speed:F2}");
Console.WriteLine("blend weights: " + string.Join(", ", mesh.blendShapeNames.Select((name, i) => $"{name} {face.GetBlendShapeWeight(i)}")));

spawner.OnClick();
// Clones made at Start on frame 1 and by the hits are listed as well, not only the button's.
foreach (GameObject clone in PlayerLoop.Objects.Where(o => o.name.EndsWith("(Clone)"))) {
    Console.WriteLine($"spawned: {clone.name} at {clone.transform.position} under {clone.transform.parent?.name ?? "scene root"}");
}

// subA saves; after the robot's rotation and the arm's position are changed, subB loads the saved
// values back, and the two printed lines show the change and the restore.
save.subA();
robot.transform.localEulerAngles = new Vector3(0f, 45f, 0f);
arm.transform.localPosition = new Vector3(7f, 7f, 7f);
Console.WriteLine($"changed: Robot {robot.transform.localEulerAngles}, Arm {arm.transform.localPosition}");
load.subB();
Console.WriteLine($"loaded: Robot {robot.transform.localEulerAngles}, Arm {arm.transform.localPosition}");
