/*
 * Keeps a pool of LineRenderers taken from child objects and hands out the first inactive one,
 * activated and stretched between the two points.
 */
using MoreMountains.Tools;
using UnityEngine;

public class LongPointManager : Singleton<LongPointManager>
{
    [HideInInspector]
    public LineRenderer[] myline;

    void Start()
    {
        // Pool size is fixed at Start, so children added later are not included.
        myline = new LineRenderer[transform.childCount];
        for (int a = 0; a < myline.Length; a++)
        {
            myline[a] = transform.GetChild(a).GetComponent<LineRenderer>();
        }
    }


    public LineRenderer SpawnLongPoint(Vector3 statPoint, Vector3 endPoint)
    {
        for (int a = 0; a < myline.Length; a++)
        {
            if (myline[a].gameObject.activeSelf == false)
            {
                myline[a].gameObject.SetActive(true);
                myline[a].SetPosition(0, statPoint);
                myline[a].SetPosition(1, endPoint);
                return myline[a];
            }
        }

        // Returns null when every pooled line is active, and callers must handle that.
        return null;
    }
}
