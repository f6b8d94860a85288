/*
 * Top view of the pool that shows the horizontal line for the front (longitudinal) cut and the
 * vertical line for the side cut.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.Mode2d
{
    public class TopPoolImage : PoolImage
    {
        [Space]
        [SerializeField] protected GameObject verticalLine;
        [SerializeField] protected GameObject horizontalLine;

        public override void SetSide(bool isFrontSide)
        {
            verticalLine.SetActive(!isFrontSide);
            horizontalLine.SetActive(isFrontSide);
        }
    }
}
