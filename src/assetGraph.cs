using UnityEngine;
using TMPro;

public class assetGraph : MonoBehaviour
{
    LineRenderer lr;
    Transform[ ] points;
    public Transform connector;
    Transform[] connectors;

    public TextMeshProUGUI maxNum;
    public TextMeshProUGUI halfMaxNum;



    public bool graphOn;
    int max;
    float screenMult;
    public GameObject dynamicAssetMenu;

    public int[] vals;

    private void Awake() {
        lr = GetComponent<LineRenderer>();
    }


    public void StartGraph() {
        screenMult = (float)Screen.width/Screen.height *1.7777777777777777f;
        max = 0;
        foreach (int i in vals) {
            if(i > max) {
                max = i;
            }
        }
        // Rounds the peak up to a multiple of 10, so a peak of 47 gives max 50 and labels 50 and
        // 25.
        max = Mathf.CeilToInt(max / 10f);
        max *= 10;
        maxNum.text = max.ToString();
        halfMaxNum.text = (max / 2).ToString();
        
        // The connectors of an earlier graph go, so they do not pile up under this one.
        if (connectors != null) foreach (Transform c in connectors) Destroy(c.gameObject);
        connectors = new Transform[vals.Length];
        for (int i = 0; i < connectors.Length; i++) {
            Debug.Log(screenMult);
            // A value equal to max sits 2 units above the -3.07 baseline, half max 1 unit; with a
            // max of 0 every point sits on the baseline.
            Vector3 pos = new Vector3(screenMult*(((i / 5.5f) - 2.25f)), (max == 0 ? 0 : vals[i] / ((float)max / 2)) - 3.07f, 0);
            connectors[i] = Instantiate(connector, pos, Quaternion.identity, transform);
        }
        SetUpLine(connectors);
    }

    public void SetUpLine(Transform[] pts) {
        lr.enabled = true;
        graphOn = true;
        lr.positionCount = pts.Length;
        points = pts;
    }

    void Update()
    {
        if (graphOn && dynamicAssetMenu.activeInHierarchy) {
            for (int i = 0; i < points.Length; i++) {
                lr.SetPosition(i, points[i].position);
            }
        } else {
            // Only SetUpLine re-enables the line, so reopening the menu alone does not show it
            // again.
            lr.enabled = false;
        }
    }

    public void graphOff() {
        graphOn = false;
    }
}
