using System.Collections.Generic;

/// <summary>
/// Elements with weights; a random pick chooses each element with probability in proportion to
/// its weight. For example, weights 1 and 3 pick the second element three times as often.
/// </summary>
public class WeightedList<T>
{
	private List<T> m_elements = new List<T>();
	private List<float> m_weights = new List<float>();
	private float m_totalWeight = 0f;

	public void Add(T element, float weight)
	{
		m_elements.Add(element);
		m_weights.Add(weight);
		m_totalWeight += weight;
	}

	/// <summary>
	/// The default value of T when the list is empty. Elements are walked in the order they were
	/// added until the running weight passes a point drawn in [0, total).
	/// </summary>
	public T GetRandomElementWeighted()
	{
		if (m_elements.Count == 0)
			return default(T);

		float point = Globals.Random(m_totalWeight);
		float runningWeight = 0f;
		for (int i = 0; i < m_elements.Count; i++)
		{
			runningWeight += m_weights[i];
			if (point < runningWeight)
				return m_elements[i];
		}
		return m_elements[m_elements.Count - 1];
	}
}
