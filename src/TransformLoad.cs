using System.Globalization;
using UnityEngine;

/// <summary>
/// Restores the local position, Euler rotation and scale of targetObject and all its descendants
/// from TransformSave's file.
/// </summary>
public class TransformLoad : MonoBehaviour {
    public string filePath = "transformData.txt";
    public GameObject targetObject;
    private string[] Line01;
    private int Line01_Number;
    private string[] Line02;

    // Start is called before the first frame update
    private void Start() {

    }

    public void subB() {
        if (targetObject != null) {
            if (System.IO.File.Exists(filePath)) {
                // すべてのテキストを取得
                string text = System.IO.File.ReadAllText(filePath);

                // 改行で分割
                Line01 = text.Split('\n');

                // Lines are read in depth-first pre-order, the same walk TransformSave uses, so
                // the hierarchy must match the saved one.
                Line01_Number = 0;

                subBB(targetObject.transform);
            } else {
                Debug.LogError("File is not Exist.");
            }
        } else {
            Debug.LogError("Target object is not assigned.");
        }
    }


    private void subBB(Transform parent) {

        Debug.Log("X");

        Debug.Log(Line01_Number + " x " + Line01.Length);
        // Once the lines run out, this node and its children are left unchanged.
        if (Line01_Number < Line01.Length) {
            Debug.Log("Y");
            Debug.Log(Line01[Line01_Number]);
            Line02 = Line01[Line01_Number].Split(',');
            // The counter advances before recursing, so each child reads the following line.
            Line01_Number++;
            parent.localPosition = new Vector3(float.Parse(Line02[0], CultureInfo.InvariantCulture), float.Parse(Line02[1], CultureInfo.InvariantCulture), float.Parse(Line02[2], CultureInfo.InvariantCulture));
            parent.localEulerAngles = new Vector3(float.Parse(Line02[3], CultureInfo.InvariantCulture), float.Parse(Line02[4], CultureInfo.InvariantCulture), float.Parse(Line02[5], CultureInfo.InvariantCulture));
            parent.localScale = new Vector3(float.Parse(Line02[6], CultureInfo.InvariantCulture), float.Parse(Line02[7], CultureInfo.InvariantCulture), float.Parse(Line02[8], CultureInfo.InvariantCulture));

            foreach (Transform child in parent) {
                subBB(child);
            }
        }
    }
}
