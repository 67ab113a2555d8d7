/*
 * Eases every blend shape on targetRenderer from its current weight to a target weight over
 * transitionDuration seconds. StartTransition stops any running coroutine and starts
 * AnimateBlendShapes. That coroutine snapshots the current weights, sets every target to one
 * shared value, and overrides the shapes named in targetSettings. It then lerps all shapes each
 * frame with SmoothStep easing and finally writes the exact end values. Start runs it once with
 * otherShapesTargetValue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage043A : MonoBehaviour
{
    public SkinnedMeshRenderer targetRenderer; // 対象のSkinnedMeshRenderer
    public float transitionDuration = 1f;      // 遷移にかける時間
    [Header("Start時に適用する'それ以外'の目標値")]
    public float otherShapesTargetValue = 0f;  // それ以外のシェイプの目標値

    // 制御したいシェイプ名と目標値をペアで保持するリスト
    public List<BlendShapeSetting> targetSettings = new List<BlendShapeSetting>();

    void Start()
    {
        StartTransition(otherShapesTargetValue);
    }

    /// <summary>
    /// シェイプキーの遷移を開始するメソッド
    /// </summary>
    /// <param name="otherTargetsValue">指定したシェイプ以外のシェイプの目標値</param>
    public void StartTransition(float otherTargetsValue)
    {
        if (targetRenderer == null || targetRenderer.sharedMesh == null)
        {
            return;
        }

        // 以前に実行中のコルーチンがあれば停止
        StopAllCoroutines();
        // 新しいコルーチンを開始
        StartCoroutine(AnimateBlendShapes(otherTargetsValue));
    }

    IEnumerator AnimateBlendShapes(float otherTargetsValue)
    {
        Mesh mesh = targetRenderer.sharedMesh;
        int count = mesh.blendShapeCount;

        // 開始時と終了時の値を管理する配列を初期化
        float[] startValues = new float[count];
        float[] endValues = new float[count];

        // 現在の値を取得し、それ以外のシェイプの目標値を設定
        for (int i = 0; i < count; i++)
        {
            startValues[i] = targetRenderer.GetBlendShapeWeight(i);
            endValues[i] = otherTargetsValue;
        }

        // 指定されたシェイプキーの目標値で上書き
        foreach (var setting in targetSettings)
        {
            // Names not found in the mesh return -1 and are skipped; if two settings name the same
            // shape, the later one wins.
            int index = mesh.GetBlendShapeIndex(setting.name);
            if (index != -1)
            {
                endValues[index] = setting.targetValue;
            }
        }

        // アニメーション処理
        float elapsed = 0f;
        // With transitionDuration at 0 or below, this loop is skipped and the loop after it sets
        // the end values at once.
        while (elapsed < transitionDuration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.SmoothStep(0f, 1f, elapsed / transitionDuration); // スムーズなイージング

            for (int i = 0; i < count; i++)
            {
                float newWeight = Mathf.Lerp(startValues[i], endValues[i], t);
                targetRenderer.SetBlendShapeWeight(i, newWeight);
            }

            yield return null; // 次のフレームを待つ
        }

        // 最終値をきっちり設定
        for (int i = 0; i < count; i++)
        {
            targetRenderer.SetBlendShapeWeight(i, endValues[i]);
        }
    }

    /// <summary>
    /// シェイプキーの名前と目標値を保持するクラス
    /// </summary>
    [System.Serializable]
    public class BlendShapeSetting
    {
        public string name;
        public int selectedIndex;
        [Range(0, 100)]
        public float targetValue;
    }
}
