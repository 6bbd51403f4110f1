/*
 * Holds the buttons that scDialog.Apply fills in by index.
 */
using System.Collections; using System.Collections.Generic;
using System.Text; using WELRIRIO;
using UnityEngine;

public class scDialogButtonSet : MonoBehaviour
{
        public List<scDialogButton> buttons;
}
