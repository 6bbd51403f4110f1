/*
 * Keeps a last-in-first-out list of back-button callbacks, each optionally tagged with an owner
 * object, and runs them when Escape is pressed. Callers push entries, and a press pops and runs
 * the top entry. If that entry has an owner, every entry of the same owner is popped and run with
 * it. Presses are ignored while scNetworkLoading reports loading. The list is created in Awake, so
 * pushes must come after it.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using WELRIRIO;

public class scBackButtonStack : scSingleToneForMB<scBackButtonStack>
{
    /// <summary>
    /// Index 0 is the bottom and the last index is the top.
    /// </summary>
    List<BackButtonInfo> actions;

    public void PushBackbuttonAction(object o, Util.DelegateVoid0Param action)
    {
        actions.Add(new BackButtonInfo(o, action));
    }

    public void PushBackbuttonAction(Util.DelegateVoid0Param action)
    {
        actions.Add(new BackButtonInfo(null, action));
    }

    protected new void Awake()
    {
        base.Awake();
        actions = new List<BackButtonInfo>();
    }

    /// <summary>
    /// Runs every entry owned by o, from top to bottom, without removing any. Owners are compared
    /// as object references.
    /// </summary>
    public void RunTopAction(object o)
    {
        for (int i = actions.Count - 1; i >= 0; i--)
        {
            if (actions[i].Owner == o)
            {
                actions[i].action();
            }
        }
    }

    public List<BackButtonInfo> PopTopAction_Ordered(object o)
    {
        // Removes all entries owned by o. If the result keeps stack order, the reverse makes the
        // newest entry run first.
        var r = actions.VFindAndPopAll_KeepOrder(v => v.Owner == o);
        r.Reverse();
        return r;
    }


    public string TraceState
    {
        get
        {
            StringBuilder sb = new StringBuilder("BackbuttonState\n");
            foreach (var v in actions)
            {
                // Prints each entry from bottom to top as owner and delegate.
                sb.AppendLine((v.Owner == null ? "null" : v.Owner) + " : " + v.action);
            }
            return sb.ToString();
        }
    }

    public List<BackButtonInfo> PopTopAction_Ordered()
    {
        if (actions.Count > 0)
        {
            var a = actions[actions.Count - 1];

            // For example, a stack of [A1, x, A2] where A2 is on top and owned by A pops A2 and
            // then A1, and leaves the ownerless x.
            if (a.Owner != null)
                return PopTopAction_Ordered(a.Owner);
            else
            {
                // An ownerless top entry is popped alone.
                actions.RemoveAt(actions.Count - 1);
                return new List<BackButtonInfo>(new[] { a });
            }
        }
        return new List<BackButtonInfo>();
    }


    /// <summary>
    /// Only peeks: the top action runs but stays on the stack.
    /// </summary>
    public void RunTopAction()
    {
        if (actions.Count > 0)
        {
            actions[actions.Count - 1].action();
        }
    }

    public void RunTopActionAndPop(object o)
    {
       // The entries are removed before any action runs, so an action that pushes a new entry does
       // not see its own group still on the stack.
       var pop_list = PopTopAction_Ordered(o);
       pop_list.ForEach(vv => vv.action());
    }
    public void RunTopActionAndPop()
    {
        var pop_list = PopTopAction_Ordered();
        pop_list.ForEach(vv => vv.action());
    }
    public void WhenBackButtonPressed()
    {
		if (!scNetworkLoading.Instance.IsLoading)
		{
            RunTopActionAndPop();
		}
	}

	void Update ()
	{
		// On Android the back key arrives as Escape.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			WhenBackButtonPressed();
		}
	}







    public class BackButtonInfo
    {
        public object Owner;
        public Util.DelegateVoid0Param action;

        public BackButtonInfo(object o, Util.DelegateVoid0Param a)
        {
            Owner = o;
            action = a;
        }

        public override string ToString()
        {
            return Owner + "/" + action;
        }
    }
}
