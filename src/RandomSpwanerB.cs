using UnityEngine;

public class RandomSpwanerB : MonoBehaviour {
    public GameObject[] Obj;

    // Start is called before the first frame update
    private void Start() {
        int ArrayLength = Obj.Length;
        if (ArrayLength > 0) {
            int RandomNumber = Random.Range(0, ArrayLength);
            // An empty Obj spawns nothing. The clone sits at this object's position but keeps the
            // prefab's own rotation.
            Instantiate(Obj[RandomNumber], gameObject.transform.position, Obj[RandomNumber].transform.rotation);
        }
    }
}
