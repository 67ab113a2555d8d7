/*
 * Spawns one randomly chosen prefab from Obj at the fixed world position pos and optionally
 * parents it. The StartOnEnable setting picks whether this runs from Start, from every OnEnable,
 * or only when OnClick is called.
 */
using UnityEngine;

public class RandomSpwaner : MonoBehaviour {
    public enum SO {
        Start,
        OnEnable,
        None
    }

    [SerializeField]
    private SO StartOnEnable;

    public Vector3 pos; // ユニティエディタ上で出現させる位置を走査
    public Transform parentTransform; // 親にしたいオブジェクト

    public GameObject[] Obj;

    // Start is called before the first frame update
    private void Start() {
        if (StartOnEnable.ToString() == "Start") {
            OnClick();
        }
    }

    private void OnEnable() {
        if (StartOnEnable.ToString() == "OnEnable") {
            OnClick();
        }
    }

    public void OnClick() {
        int ArrayLength = Obj.Length;
        if (ArrayLength > 0) {
            int RandomNumber = Random.Range(0, ArrayLength);
            GameObject SpawnedObj = Instantiate(Obj[RandomNumber], pos, Quaternion.identity);

            // 親オブジェクトが指定されていれば親子関係を設定
            if (parentTransform != null) {
                // SetParent keeps the world position, so the clone stays at pos rather than being
                // offset by the parent.
                SpawnedObj.transform.SetParent(parentTransform);
            }
        }
    }
}
