using UnityEngine;

public class EnableFriendGender : MonoBehaviour
{
    [SerializeField] private GameObject femaleFriend;
    [SerializeField] private GameObject maleFriend;
    [SerializeField] private bool showOppositeGender = true;

    void Start()
    {
        GameManager gm = FindObjectOfType<GameManager>();
        GameObject objToKeepActive;

        if (showOppositeGender)
        {
            // The friend named here is turned off, so the other one stays visible, despite the
            // variable name.
            objToKeepActive = gm.gender ? femaleFriend : maleFriend;
        }
        else
        {
            objToKeepActive = gm.gender ? maleFriend : femaleFriend;
        }

        objToKeepActive.SetActive(false);
    }
}
