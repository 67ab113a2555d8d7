/*
 * Restores local position, Euler rotation and scale to targetObject and all its descendants from a
 * text file in the format TransformSave writes. subB reads the whole file, splits it into lines
 * and resets LineIndex. LoadTransform then walks the hierarchy depth first, parent before
 * children, consuming one line per transform. The hierarchy must therefore have the same shape and
 * child order as when it was saved, and any transforms left once the lines run out are not
 * changed.
 */
using System.Globalization;
using UnityEngine;

public class TransformLoad : MonoBehaviour {
    public string filePath = "transformData.txt";
    public GameObject targetObject;
    private string[] Lines;
    private int LineIndex;
    private string[] Values;

    // Start is called before the first frame update
    private void Start() {

    }

    public void subB() {
        if (targetObject != null) {
            if (System.IO.File.Exists(filePath)) {
                // すべてのテキストを取得
                string text = System.IO.File.ReadAllText(filePath);

                // 改行で分割
                Lines = text.Split('\n');

                LineIndex = 0;

                LoadTransform(targetObject.transform);
            } else {
                Debug.LogError("File is not Exist.");
            }
        } else {
            Debug.LogError("Target object is not assigned.");
        }
    }


    private void LoadTransform(Transform parent) {

        Debug.Log("X");

        Debug.Log(LineIndex + " x " + Lines.Length);
        if (LineIndex < Lines.Length) {
            Debug.Log("Y");
            Debug.Log(Lines[LineIndex]);
            Values = Lines[LineIndex].Split(',');
            LineIndex++;
            // Each line holds nine comma-separated invariant-culture floats: position x,y,z, then
            // Euler x,y,z, then scale x,y,z; a malformed value makes float.Parse throw.
            parent.localPosition = new Vector3(float.Parse(Values[0], CultureInfo.InvariantCulture), float.Parse(Values[1], CultureInfo.InvariantCulture), float.Parse(Values[2], CultureInfo.InvariantCulture));
            parent.localEulerAngles = new Vector3(float.Parse(Values[3], CultureInfo.InvariantCulture), float.Parse(Values[4], CultureInfo.InvariantCulture), float.Parse(Values[5], CultureInfo.InvariantCulture));
            parent.localScale = new Vector3(float.Parse(Values[6], CultureInfo.InvariantCulture), float.Parse(Values[7], CultureInfo.InvariantCulture), float.Parse(Values[8], CultureInfo.InvariantCulture));

            foreach (Transform child in parent) {
                LoadTransform(child);
            }
        }
    }
}
