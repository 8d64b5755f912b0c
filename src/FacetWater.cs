/*
 * Makes a mesh ripple by changing each vertex's height every frame. Start gives each vertex a
 * random limit within range, and Update sets every y from the shared game clock.
 */
using UnityEngine;

public class FacetWater : MonoBehaviour
{
    private float[] randomTimes;
    private Mesh mesh; //メッシュ
    public Vector2 range = new Vector2(0.1f, 1.0f);
    public float speed = 1.0f;

    void Start()
    {
        //メッシュフィルターのメッシュを取得
        mesh = GetComponent<MeshFilter>().mesh;
        int i = 0;

        //頂点の数だけ配列を用意
        randomTimes = new float[mesh.vertices.Length];

        //頂点ごとに範囲内の乱数値を設定
        for (; i < mesh.vertices.Length; i++)
        {
            // This value is the vertex's peak height: PingPong moves y between 0 and it, so at
            // speed 1 a value of 0.5 rises for half a second and falls for half a second.
            randomTimes[i] = Random.Range(range.x, range.y);
        }
    }

    void Update()
    {
        //メッシュフィルターのメッシュを再度取得
        mesh = GetComponent<MeshFilter>().mesh;

        //頂点の座標を配列として取得
        Vector3[] vertices = mesh.vertices;

        int i = 0;

        // randomTimes was sized in Start, so the mesh must keep the same vertex count.
        for (; i < vertices.Length; i++)
        {
            //y座標を頂点ごとの乱数値の範囲で往復させる
            vertices[i].y = 1f * Mathf.PingPong(Time.time * speed, randomTimes[i]);
        }

        //変更した頂点の座標をメッシュに上書き
        mesh.vertices = vertices;
    }
}
