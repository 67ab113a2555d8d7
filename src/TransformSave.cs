/*
 * Writes the local position, Euler rotation and scale of targetObject and all its descendants to a
 * text file, one line per transform. Update counts down WaitFrame and then, if FlagStart is set,
 * saves once; subA can also be called directly. subA deletes any existing file, and SaveTransform
 * appends lines depth first, parent before children, which is the order TransformLoad reads them
 * back.
 */
using System.Globalization;
using UnityEngine;

public class TransformSave : MonoBehaviour {
    public string filePath = "transformData.txt";
    public GameObject targetObject;
    public bool FlagStart;
    public int WaitFrame = 1;
    private bool FlagSaved;

    private void Update() {
        // Skips WaitFrame Updates before saving, so 1 skips the first frame. FlagSaved makes the
        // automatic save run only once.
        if (WaitFrame > 0) {
            WaitFrame--;
        } else {
            if (FlagStart == true && FlagSaved == false) {
                FlagSaved = true;
                subA();
            }
        }
    }

    public void subA() {
        if (targetObject != null) {
            if (System.IO.File.Exists(filePath)) {
                // Deleting first matters because SaveTransform only appends; without it, a second
                // save would leave the old lines ahead of the new ones.
                System.IO.File.Delete(filePath);
            }
            SaveTransform(targetObject.transform);
        } else {
            Debug.LogError("Target object is not assigned.");
        }
    }

    private void SaveTransform(Transform parent) {
        Debug.Log($"Object: {parent.name}, localPosition: {parent.localPosition}, Rotation: {parent.rotation}, Scale: {parent.localScale}");
        string text = "";
        // Invariant culture keeps '.' as the decimal mark, so commas stay unambiguous as
        // separators and TransformLoad can parse the values back.
        text = text + parent.localPosition.x.ToString(CultureInfo.InvariantCulture) + ",";
        text = text + parent.localPosition.y.ToString(CultureInfo.InvariantCulture) + ",";
        text = text + parent.localPosition.z.ToString(CultureInfo.InvariantCulture) + ",";

        text = text + parent.localEulerAngles.x.ToString(CultureInfo.InvariantCulture) + ",";
        text = text + parent.localEulerAngles.y.ToString(CultureInfo.InvariantCulture) + ",";
        text = text + parent.localEulerAngles.z.ToString(CultureInfo.InvariantCulture) + ",";

        text = text + parent.localScale.x.ToString(CultureInfo.InvariantCulture) + ",";
        text = text + parent.localScale.y.ToString(CultureInfo.InvariantCulture) + ",";
        text = text + parent.localScale.z.ToString(CultureInfo.InvariantCulture) + "\n";

        System.IO.File.AppendAllText(filePath, text);

        foreach (Transform child in parent) {
            SaveTransform(child);
        }
    }


}
