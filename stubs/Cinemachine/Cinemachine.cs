// Stand-in for Unity's Cinemachine package (CinemachineVirtualCamera with Follow and LookAt): written from this
// project's callers, not the real code. It only keeps its targets; there is no renderer to aim.
namespace Cinemachine
{
    public class CinemachineVirtualCamera : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] private UnityEngine.Transform m_Follow;
        [UnityEngine.SerializeField] private UnityEngine.Transform m_LookAt;

        public UnityEngine.Transform Follow
        {
            get { return m_Follow; }
            set { m_Follow = value; }
        }

        public UnityEngine.Transform LookAt
        {
            set { m_LookAt = value; }
        }
    }
}
