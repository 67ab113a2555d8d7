/*
 * Damages targets hit by this object's particles or colliders and spawns an effect at each target.
 * A particle collision, a collision enter, and every physics step of a continuing collision each
 * call Eff and then Hit with the other object. Both act only when that object has a
 * Shooting_Particle_Target, whose HitPoint is lowered by AttackPoint.
 */
using UnityEngine;

public class Shooting_Particle_Particle : MonoBehaviour {
    public enum StrParent {
        None,
        This,
        Parent
    }

    [SerializeField]
    private StrParent strParent;

    public int AttackPoint = 10;
    public GameObject prefabObject;

    // Start is called before the first frame update
    private void Start() {
    }

    // Update is called once per frame
    private void Update() {
    }

    private void OnParticleCollision(GameObject obj) {
        //--当たったとき--//
        Eff(obj);
        Hit(obj);
    }

    private void OnCollisionEnter(Collision collision) {
        //--当たったとき(CollisionがON)--//
        Eff(collision.gameObject);
        Hit(collision.gameObject);
    }

    /// <summary>
    /// Runs on each physics step while contact lasts, so a touching target loses AttackPoint and
    /// gets a new effect clone every step, not just once.
    /// </summary>
    private void OnCollisionStay(Collision collision) {
        //--当たったとき(CollisionがON)--//
        Eff(collision.gameObject);
        Hit(collision.gameObject);
    }

    private void Hit(GameObject obj) {
        Debug.Log("衝突");
        if (obj.GetComponent<Shooting_Particle_Target>()) {
            obj.GetComponent<Shooting_Particle_Target>().HitPoint -= AttackPoint;
        }
    }

    private void Eff(GameObject obj) {
        Debug.Log("効果");
        if (obj.GetComponent<Shooting_Particle_Target>() && prefabObject != null) {
            // 位置、回転情報の取得
            Vector3 pos = obj.transform.position;
            float x = obj.transform.rotation.eulerAngles.x;
            float y = obj.transform.rotation.eulerAngles.y;
            float z = obj.transform.rotation.eulerAngles.z;

            if (strParent.ToString() == "None") {
                Instantiate(prefabObject, pos, Quaternion.Euler(x, y, z)); //クローン生成：なし
            }

            if (strParent.ToString() == "This") {
                Instantiate(prefabObject, pos, Quaternion.Euler(x, y, z), obj.transform); // クローン生成：親：このオブジェクト
            }

            if (strParent.ToString() == "Parent") {
                // Places the clone beside the target under the same parent, so unlike the This
                // option it does not follow the target's own transform.
                Instantiate(prefabObject, pos, Quaternion.Euler(x, y, z), obj.transform.parent); // クローン生成：親：一つ上のオブジェクト
            }

        }
    }
}
