/*
 * Swaps the shop and run visuals and turns on the camera when run01 enters the trigger. After 5
 * seconds it shows the start button, hides the open shop and destroys itself.
 */
using UnityEngine;

public class GiveMePoint : MonoBehaviour
{

    public GameObject openShop;
    public GameObject closeShop;
    public GameObject run;
    public GameObject idle;

    public GameObject startBtn;
    public GameObject camera;

    float dt;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "run01")
        {
            openShop.SetActive(true);
            idle.SetActive(true);
            camera.SetActive(true);
            closeShop.SetActive(false);
            run.SetActive(false);
        }
    }

    void Update()
    {
        dt += Time.deltaTime;

        if (dt > 5.0f)
        {

            startBtn.SetActive(true);

            openShop.SetActive(false);

            Destroy(gameObject);
        }
    }
}
