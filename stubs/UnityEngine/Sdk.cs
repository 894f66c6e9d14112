// Stand-ins for small outside packages the game names: Cartoon FX's demo mover and the UC SDK's enums.
using UnityEngine;

public class CFX3_Demo_Translate : MonoBehaviour { }

public enum LogLevels { NORMAL }
public enum Oritatations { PORTRAIT }
