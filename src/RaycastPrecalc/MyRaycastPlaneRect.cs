/*
 * Serializable data types for precalculated raycasts over triangle geometry: planes kept as a
 * normal and a distance, axis-aligned boxes, per-triangle records and triangle index lists. MyRect
 * is built by Init from one point and grown with Encapsulate, after which Intersect and Contains
 * test against its bounds. Triangle holds a box, edge planes and the indices of connected
 * triangles.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace RaycastPrecalc
{
    [Serializable]
    public class MyPlane {
        public Vector3 normal;
        public float distance;
    

        /// <summary>
        /// The distance is the plane constant: a point p lies on the plane when Dot(normal, p)
        /// equals distance.
        /// </summary>
        public MyPlane(Vector3 normal,Vector3 point) {
            this.normal = normal;
            this.distance = Vector3.Dot(normal,point);
        }
    }



    [Serializable]
    public class MyRect {

        [SerializeField]
        public Vector3 position = Vector3.zero;
        [SerializeField]
        public Vector3 positionMax = Vector3.zero;
    


        public MyRect() {

        }

        /// <summary>
        /// Collapses the box to a single point so that later Encapsulate calls grow it from there.
        /// </summary>
        public void Init(Vector3 point) {
            this.positionMax.x = this.position.x = point.x;
            this.positionMax.y = this.position.y = point.y;
            this.positionMax.z = this.position.z = point.z;
        }

        public Vector3 GetPosition() {
            return position;
        }

        public Vector3 GetPositionMax() {
            return positionMax;
        }

        public Vector3 GetSize() {
            return new Vector3(Mathf.Abs(this.positionMax.x - this.position.x),Mathf.Abs(this.positionMax.y - this.position.y),Mathf.Abs(this.positionMax.z - this.position.z));
        }


        /// <summary>
        /// Widens the minimum and maximum corners per axis; a point already inside leaves the box
        /// unchanged.
        /// </summary>
        public void Encapsulate(Vector3 point) {
            if(point.x < position.x)
                position.x = point.x;
            if(point.y < position.y)
                position.y = point.y;
            if(point.z < position.z)
                position.z = point.z;
            
            if(point.x > positionMax.x)
                positionMax.x = point.x;
            if(point.y > positionMax.y)
                positionMax.y = point.y;
            if(point.z > positionMax.z)
                positionMax.z = point.z;
            
        }


        /// <summary>
        /// Two boxes intersect unless they are separated on some axis; touching counts, so x ranges
        /// [0,1] and [1,2] intersect.
        /// </summary>
        public bool Intersect(MyRect other) {
            bool intersect =
                !(

                (other.position.x > this.positionMax.x) || 
                (other.positionMax.x < this.position.x) ||

                (other.positionMax.y < this.position.y) || 
                (other.position.y > this.positionMax.y) ||

                (other.positionMax.z < this.position.z) || 
                (other.position.z > this.positionMax.z)
                );

            return intersect;
        }


        public bool Contains(Vector3 point) {

            // The bounds are inclusive, so points on a face are contained.
            if(point.x >= position.x && point.x <= positionMax.x && point.y >= position.y && point.y <= positionMax.y && point.z >= position.z && point.z <= positionMax.z) {
                return true;
            } else {
                return false;
            }
        }


    }


    /// <summary>
    /// Per-triangle data: rect bounds the triangle, and connectedTriangles holds indices of its
    /// neighbours.
    /// </summary>
    [Serializable]
    public class Triangle {

        public Vector3 normal;
        public int index;


        [SerializeField]
        public MyRect rect;


        public float pDistance;
        public float edgePlaneBCDistance;
        public float edgePlaneCADistance;

        public MyPlane edgePlaneBC;
        public MyPlane edgePlaneCA;


        [SerializeField]
        public List<int> connectedTriangles = new List<int>();

    }


    [Serializable]
    public class TriangleList {
    
        [SerializeField]
        public bool hasTrackProperty = false;
        [SerializeField]
        public int[] triangles;

    }

}
