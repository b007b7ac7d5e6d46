// Stand-in for Prime31's StateKit: a state machine over a context object, one instance per state type.
using System;
using System.Collections.Generic;

namespace Prime31.StateKit
{
	/// <summary>Holds one state of each type and runs the current one.</summary>
	public class SKStateMachine<T>
	{
		readonly T _context;
		readonly Dictionary<Type, SKState<T>> _states = new Dictionary<Type, SKState<T>>();
		SKState<T> _currentState;

		public SKStateMachine(T context, SKState<T> initialState)
		{
			_context = context;
			addState(initialState);
			_currentState = initialState;
			_currentState.begin();
		}

		public SKState<T> currentState => _currentState;

		public void addState(SKState<T> state)
		{
			state.setContext(_context);
			_states[state.GetType()] = state;
		}

		public void update(float deltaTime)
		{
			_currentState.update(deltaTime);
		}

		/// <summary>Ends the current state and begins R; asking for the current state changes nothing.</summary>
		public R changeState<R>() where R : SKState<T>
		{
			if (_currentState is R same && same.GetType() == typeof(R))
				return same;
			if (!_states.TryGetValue(typeof(R), out var next))
				throw new Exception("State " + typeof(R).Name + " was not added to the machine");
			_currentState.end();
			_currentState = next;
			_currentState.begin();
			return (R)next;
		}
	}

	/// <summary>One state of a machine; _context is the machine's context.</summary>
	public abstract class SKState<T>
	{
		protected T _context;

		internal void setContext(T context)
		{
			_context = context;
		}

		public virtual void begin()
		{
		}

		public abstract void update(float deltaTime);

		public virtual void end()
		{
		}
	}
}
