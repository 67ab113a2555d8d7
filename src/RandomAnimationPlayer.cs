/*
 * Plays the Animator's clips in random order without end, each at a random playback speed. Start
 * collects the clip names from the controller and launches a coroutine that picks a name, sets
 * animator.speed, then either jumps straight to that state or cross-fades into it. It then waits
 * out the state's real-time length before picking again, and the cross-fade path adds a random
 * pause after each clip.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class RandomAnimationPlayer : MonoBehaviour {
    /// <summary>
    /// Filled once in Start from the controller's clip names; Play and CrossFade then receive these
    /// names as state names.
    /// </summary>
    private List<string> animationNames = new List<string>();

    // プロパティ
    public float MaxSpeedMultiplier = 1.2f; // インスペクタから設定可能
    public float MinSpeedMultiplier = 0.8f; // インスペクタから設定可能
    /// <summary>
    /// The current random speed, kept so the same value divides the state length in the wait that
    /// follows.
    /// </summary>
    private float SpeedMultiplier = 1f;

    private float transitionTime = 0.3f;
    private float transitionDelay = 0.5f;
    public float MaxTransitionTime = 0.3f; // インスペクタから設定可能
    public float MaxTransitionDelay = 0.5f; // インスペクタから設定可能

    // ここからPublic
    public Animator animator;
    public bool FlagFade;
    public float MinTransitionTime;
    public float MinTransitionDelay;

    private void Start() {
        if (animator == null) {
            animator = GetComponent<Animator>();
        }

        // AnimatorのアニメーションクリップをListに追加
        foreach (var clip in animator.runtimeAnimatorController.animationClips) {
            animationNames.Add(clip.name); // リストに追加
            Debug.Log(clip.name); // アニメーションクリップの名前を表示

        }

        // ランダム再生をコルーチンで開始
        StartCoroutine(PlayRandomAnimations());
    }

    private IEnumerator<WaitForSeconds> PlayRandomAnimations() {
        while (true) {
            SpeedMultiplier = Random.Range(MinSpeedMultiplier, MaxSpeedMultiplier);
            animator.speed = SpeedMultiplier;

            // ランダムにアニメーションを選択
            string randomAnimation = animationNames[Random.Range(0, animationNames.Count)];
            Debug.Log(randomAnimation);
            // 再生
            if (FlagFade == false) {
                animator.Play(randomAnimation);
                yield return null; // 新しいステートは次のフレームから
                // State length is measured at speed 1, so it is divided by the speed: a 2 s clip
                // at speed 1.25 waits 1.6 s.
                yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length / SpeedMultiplier); // アニメーションの長さ分待機
            } else {
                // 遷移時間と遅延をランダムに設定
                transitionTime = Random.Range(MinTransitionTime, MaxTransitionTime);
                animator.CrossFade(randomAnimation, transitionTime);
                yield return null; // 遷移は次のフレームから、遷移中は遷移先のステート
                // While the cross-fade is still running, the current state is the old one, so the
                // incoming state's length is read from the next-state info.
                yield return new WaitForSeconds((animator.IsInTransition(0) ? animator.GetNextAnimatorStateInfo(0) : animator.GetCurrentAnimatorStateInfo(0)).length / SpeedMultiplier); // アニメーションの長さ分待機
                transitionDelay = Random.Range(MinTransitionDelay, MaxTransitionDelay);
                yield return new WaitForSeconds(transitionDelay); // transitionDelay を待機

            }
        }
    }
}
