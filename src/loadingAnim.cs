/*
 * Ends the loading screen. If the FirebaseSetup object's useFirebase flag is set, it shows that
 * scenario list; otherwise it starts the scenario buttons' animation. Without that object, the
 * flag stays false.
 */
using UnityEngine;

public class loadingAnim : MonoBehaviour
{
    public GameObject loading;
    public Animator scenarioBtns;
    public GameObject firebaseScenarios;
    bool useFire;

    public void done()
    {
        if (GameObject.FindGameObjectWithTag("FirebaseSetup") != null)
        {
            useFire = GameObject.FindGameObjectWithTag("FirebaseSetup").GetComponent<firebase>().useFirebase;
        }
        loading.SetActive(false);
        if(useFire)
        {
            firebaseScenarios.SetActive(true);
        }
        else
        {
            scenarioBtns.SetTrigger("start");
        }
    }
}
