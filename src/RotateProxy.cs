using UnityEngine;
public class RotateProxy : MonoBehaviour
{
    [SerializeField,Header("旋转速度")]
    public float speed;
    [SerializeField,Header("旋转方向")]
    public int dir=1;
    // Update is called once per frame
    void Update()
    {
        // Spins about the local Y axis at speed degrees per second; a negative dir reverses it.
        transform.Rotate(new Vector3(0, dir * speed * Time.deltaTime, 0));
    }
}
