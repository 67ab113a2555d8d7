/*
 * Checks HitPoint each frame and, once it reaches zero or below, clamps it to zero, spawns
 * MakePrefabObject at this transform's position and rotation, and activates TrueObject. It then
 * destroys the GameObject or disables this component, so the sequence runs only once.
 */
using UnityEngine;

public class Shooting_Particle_Target : MonoBehaviour {
    public int HitPoint = 100;

    // フラグ
    public bool FlagChild;
    public bool FlagDestroy = true;

    // オブジェクト
    public GameObject MakePrefabObject;
    public GameObject TrueObject;

    // Update is called once per frame
    private void Update() {
        if (HitPoint <= 0) {
            if (HitPoint < 0) {
                HitPoint = 0;
            }

            // 破壊時に生成するオブジェクト
            Vector3 pos = transform.position;
            float x = transform.rotation.eulerAngles.x;
            float y = transform.rotation.eulerAngles.y;
            float z = transform.rotation.eulerAngles.z;
            if (MakePrefabObject != null) {
                if (FlagChild) {
                    // FlagChild puts the clone under this object's parent, so it survives the
                    // Destroy below instead of being removed along with this object.
                    Instantiate(MakePrefabObject, pos, Quaternion.Euler(x, y, z), gameObject.transform.parent); // クローン生成：親：一つ上のオブジェクト
                } else {
                    Instantiate(MakePrefabObject, pos, Quaternion.Euler(x, y, z)); //クローン生成：なし
                }
            }

            // 継続して処理をするオブジェクト
            if (TrueObject != null) {
                TrueObject.SetActive(true);
            }

            // 自分をDestroyさせるかどうか
            if (FlagDestroy) {
                Destroy(gameObject);
            } else {
                enabled = false; // 一度だけ生成する
            }
        }
    }
}
