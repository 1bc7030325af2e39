/*
 * Weighted random picker whose entries each hold a float weight and a value; Roll chooses an entry
 * with chance proportional to its weight.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class RandomPool<T>
{
    public List<WeightedEntity> Pool;

    /// <summary>
    /// Draws r uniformly up to the total weight and walks the cumulative sums: weights 1 and 3 give
    /// a total of 4, and r=2.5 skips the first entry (sum 1) and picks the second (sum 4).
    /// </summary>
    public T Roll()
    {
        float w = 0;
        foreach (var entity in Pool) 
            w += entity.Weight; 
        float r = Random.Range(0, w);
    
        float w2 = 0;
    
        foreach (var entity in Pool)
        {
            w2 += entity.Weight;
            if (r < w2)
                return entity.Value;
        }

        // Unity's float Random.Range can return its upper bound, so an r equal to the total weight
        // reaches this line and picks the last entry.
        return Pool[Pool.Count - 1].Value;
    }

    public void AddItem(int weight, T value)
    {
        Pool.Add(new WeightedEntity(weight, value));
    }

    public void PlusItemWeight(T value, int plusWeight)
    {
        // LINQ First throws if no entry holds the value; with duplicate values only the first
        // match is changed.
        var item = Pool.First(x=> Equals(x.Value, value));
        item.Weight += plusWeight;
    }

    public float GetCurrentWeight(T value)
    {
        var item = Pool.First(x=> Equals(x.Value, value));
        return item.Weight;
    }

    public float GetCurrentAllWeights()
    {
        float w = 0;
        foreach (var entity in Pool) 
            w += entity.Weight;

        return w;
    }
    
    public class WeightedEntity
    {
        public float Weight; 
        public T Value;
        
        public WeightedEntity(float w, T v)
        {
            Weight = w;
            Value = v;
        }
    }
    

}
