/*
 * Holds delayed messages: each Update counts every element's delay down by the frame time, removes
 * those at or below zero and sends each to its target object by method name with its parameter.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MsgElement {
	public float delay;
	public GameObject target;
	public string method;
	public object param;

	public MsgElement(float _delay, GameObject _target, string _method, object _param) {
		delay = _delay;
		target = _target;
		method = _method;
		param = _param;
	}
}

/// <summary>
/// MsgQueue:	messages sent to their targets once their delay runs out
/// </summary>
[System.Serializable]
public class MsgQueue {
	private ArrayList m_elements;

	public MsgQueue() {
		m_elements = new ArrayList();
	}

	public virtual void Add(MsgElement _e) {
		m_elements.Add(_e);
	}

	public virtual void Update() {
		int i = 0;
		while (i < m_elements.Count) {
			MsgElement e = m_elements[i] as MsgElement;
			e.delay -= Time.deltaTime;
			if (e.delay > 0) {
				i++;
				continue;
			}
			// The element is removed before sending, so i is not advanced and the next element
			// moves into this index.
			m_elements.RemoveAt(i);
			e.target.SendMessage(e.method, e.param);
		}
	}
}
