// Stand-in for the Typogenic package's font component, written for this project: empty, as nothing reads it.
using UnityEngine;

public class TypogenicFont : MonoBehaviour
{
}
