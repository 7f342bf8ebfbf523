/*
 * Each frame, vertical mouse motion slides a target up or down, its local height is held between
 * -0.48 and 0.52, and a bone is pitched from that height.
 */
using UnityEngine;

public class BoneMouseLook : MonoBehaviour
{
    public Transform osso;
    public Transform boneTarget;
    public float Sensibilidade;
    public Vector3 PosiAlvo;
    void Update()
    {
        float mouseY = (Input.GetAxis("Mouse Y") * Sensibilidade) * Time.deltaTime;
        boneTarget.Translate(0f, -mouseY,0);
        // Position is read after Translate, so the clamps test this frame's value.
        PosiAlvo = boneTarget.localPosition;



        if (PosiAlvo.y < -0.48)
        {

            boneTarget.localPosition = new Vector3(boneTarget.localPosition.x, -0.48f, boneTarget.localPosition.z);
        }

        if (PosiAlvo.y > 0.52)
        {

            boneTarget.localPosition = new Vector3(boneTarget.localPosition.x, 0.52f, boneTarget.localPosition.z);
        }



        // Height times 100 gives the pitch in degrees about local X, so the two limits give -48
        // and 52 degrees.
        osso.localRotation = Quaternion.Euler(boneTarget.localPosition.y * 100, 0f, 0f);
    }

}
