using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds one State component per state number on the owner's object; Change leaves the current
/// state (OnExit) before entering the next one (OnEnter).
/// </summary>
public class StateManager<TState, TOwner> where TOwner : MonoBehaviour
{
	private Dictionary<TState, State<TOwner>> m_States = new Dictionary<TState, State<TOwner>>();

	private State<TOwner> m_CurrentState;

	private TState m_CurrentStateNo;

	public TState CurrentStateNo
	{
		get
		{
			return m_CurrentStateNo;
		}
	}

	public void AddState(TState state_no, Type state_type, TOwner owner)
	{
		State<TOwner> state = owner.gameObject.AddComponent(state_type) as State<TOwner>;
		state.Owner = owner;
		m_States[state_no] = state;
	}

	public void Change(TState state_no)
	{
		if (m_CurrentState != null)
		{
			m_CurrentState.OnExit();
		}

		// The number is set before OnEnter, so code run from OnEnter already sees the new state.
		m_CurrentStateNo = state_no;
		m_CurrentState = m_States[state_no];
		m_CurrentState.OnEnter();
	}
}
