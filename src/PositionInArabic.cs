/*
 * At start, moves this object to newLocalPos when the language is not English; later language
 * changes are ignored.
 */
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;

public class PositionInArabic : MonoBehaviour {
    [Header("New Position When In Arabic")]
    public Vector3 newLocalPos;

    void Start()
    {

        if (!GameManagerRTL.instance.isEnglish)
        {
            gameObject.transform.localPosition = newLocalPos;
        }
    }

    
}
