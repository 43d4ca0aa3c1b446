/*
 * Holds the level stats sprites and layout numbers: 200 by 200 images, columns at x 150 and 450,
 * rows from y -150, 250 apart.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelStats_Gui : MonoBehaviour
{
    public RectTransform scrollView;
    public Image img1_Row1;
    public Sprite completed;
    public Sprite incompleted;

    public Vector2 img_Size = new Vector2(200, 200);
    public float img1PosX = 150;
    public float img2PosX = 450;
    public float imgY = -150;
    public float imgDiffY = 250;
}
