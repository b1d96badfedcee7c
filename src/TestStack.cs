/*
 * Runs two timed collection experiments on start: ASD after one second and QWE after two.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestStack : MonoBehaviour
{
    public Stack<int> test = new Stack<int>();
    public List<int> test2 = new List<int>();

    void Start() {
        Invoke("ASD", 1);
        Invoke("QWE", 2);
    }

    void ASD()
    {
        for(int i=0; i<50; i++) {
            test.Push(i);
        }

        // ToArray lists the top first, so 9999 replaces 49; pushing arr back leaves 0 on top,
        // reversing the original order.
        int[] arr = test.ToArray();
        arr[0] = 9999;
        test.Clear();
        for(int i=0; i<arr.Length; i++) {
            test.Push(arr[i]);
        }
    }

    void QWE() {
        for(int i=0; i<50; i++) {
            test2.Add(i);
        }

        test2[0] = 9999;
        // Fifty RemoveAt(0) calls empty the list again.
        for(int i=0; i<50; i++) {
            test2.RemoveAt(0);
        }
    }
}
