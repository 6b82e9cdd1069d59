/*
 * A collectible point that reacts when an object tagged "Player" enters its trigger. It hides
 * itself, adds 5 to the score, sends its colour index to the cube, plane and line managers, calls
 * the player's Bass, places a pooled wall-break piece, and sets Health to zero on the boss and on
 * active pooled enemies. Each frame it keeps its mesh and particle colours matched to the plane's
 * colour entry for ColorCombo. While the player is speeding up, it pulls itself toward the player
 * once it is behind the player on x.
 */
using UnityEngine;

public class BigPointController : MonoBehaviour
{
    public PlayerController Player;
    public GameObject Wall;
    public BeatCubeManager beatCube;
    public int ColorCombo;
    public PlaneManager PlaneColor;
    public LineController LineColor;
    public GameplayManager manager;
    [HideInInspector] public MeshRenderer mesh;
    [HideInInspector] public ParticleSystemRenderer par;

    public ShaderColor NameColor;

    public Transform FreeWallBreak;



    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            this.gameObject.SetActive(false);
            GameplayManager.Score += 5;
            ChangeColor();
            Player.Bass();
            SpawnWallBreak();
            manager.freeBoss.GetComponent<EnemyController>().type.Health = 0;
            // The loop only covers the first freeEnemyCount children of the pool, and inactive
            // ones are skipped.
            for (int i = 0; i < manager.freeEnemyCount; i++)
            {
                if (manager.freeEnemy.GetChild(i).gameObject.activeSelf)
                {
                    manager.freeEnemy.GetChild(i).GetComponent<EnemyController>().type.Health = 0;
                }                
            }
        }
        
    }

    private void Awake()
    {
        mesh = GetComponent<MeshRenderer>();
        par = GetComponent<ParticleSystemRenderer>();
    }

    private void Update()
    {
        // The colour is written only when it differs from the library entry, so it is not set
        // again on every frame.
        if (mesh.material.color != PlaneColor.LibraryColorWay[ColorCombo])
        {
            mesh.material.SetColor(NameColor.ToString(), PlaneColor.LibraryColorWay[ColorCombo]);
        }

        if (par.material.color != PlaneColor.LibraryColorWay[ColorCombo])
        {
            par.material.SetColor(NameColor.ToString(), PlaneColor.LibraryColorWay[ColorCombo]);
        }

        if (Player.SpeedUp)
        {
            // A negative difference means the point is behind the player on x. It then closes in
            // at up to 500 units per second, about 8.3 units per frame at 60 fps.
            if ((transform.position.x - Player.transform.position.x) < 0)
            {
                transform.position = Vector3.MoveTowards(transform.position, Player.transform.position, 500.0f * Time.deltaTime);
            }
        }
    }

    public void ChangeColor()
    {
        beatCube.ChangeColor(ColorCombo);
        PlaneColor.ChangeColor(ColorCombo);
        LineColor.ChangeColor(ColorCombo);
    }

    private void SpawnWallBreak()
    {
        // The first inactive child is reused and the loop returns after it. If every child is
        // active, no piece is shown.
        foreach (Transform view in FreeWallBreak)
        {
            if (!view.gameObject.activeSelf)
            {
                view.gameObject.SetActive(true);
                view.GetComponent<MeshRenderer>().material.SetColor(NameColor.ToString(), PlaneColor.LibraryColorWay[ColorCombo]);
                view.transform.position = transform.position;
                return;
            }
        }
    }
}
