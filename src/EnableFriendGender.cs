using UnityEngine;

public class EnableFriendGender : MonoBehaviour
{
    [SerializeField] private GameObject femaleFriend;
    [SerializeField] private GameObject maleFriend;
    [SerializeField] private bool showOppositeGender = true;

    void Start()
    {
        GameManager gm = FindObjectOfType<GameManager>();
        GameObject objToDeactivate;

        if (showOppositeGender)
        {
            // The friend named here is turned off, so the other one stays visible.
            objToDeactivate = gm.gender ? femaleFriend : maleFriend;
        }
        else
        {
            objToDeactivate = gm.gender ? maleFriend : femaleFriend;
        }

        objToDeactivate.SetActive(false);
    }
}
