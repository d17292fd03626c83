using UnityEngine;

public class BaseController : MonoBehaviour {
}
