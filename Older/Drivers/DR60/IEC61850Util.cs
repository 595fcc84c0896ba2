/*
 * Flattens one DOI node into dotted name paths for every DAI at any SDI depth, and collects the
 * DAIs that have an sAddr. The constructor runs the walk once, so both lists describe the node as
 * it was at construction.
 */
using IEC61850.SCL;
using System.Collections.Generic;

namespace Drivers.DR60
{
    public class IEC61850Util
    {
        public tDOI doiNode { get; private set; }
        public List<string> paths { get; private set; }
        public List<tDAI> daiNodes { get; private set; }

        public IEC61850Util(tDOI doiNode)
        {
            this.doiNode = doiNode;
            paths = new List<string>();
            daiNodes = new List<tDAI>();

            LoadPathsBySDI();
        }

        private void LoadPathsBySDI()
        {
            // Paths start at the DOI name, so DOI "Pos" with SDI "origin" holding DAI "orCat"
            // gives "Pos.origin.orCat".
            string path = doiNode.name;

            if (doiNode.DAI != null)
            {
                foreach (var dai in doiNode.DAI)
                {
                    paths.Add(path + "." + dai.name);

                    if (dai.sAddr != null)
                        daiNodes.Add(dai);
                }
            }

            if (doiNode.SDI != null)
            {
                foreach (var sdi in doiNode.SDI)
                {
                    string sdiPath = path + "." + sdi.name;
                    GetAllPaths(sdi, sdiPath);
                }
            }
        }

        /// <summary>
        /// Each level adds its own name to the path; DAIs of a node are listed before its nested
        /// SDIs are walked, and SDIs get no path entry of their own.
        /// </summary>
        private void GetAllPaths(tSDI sdiNode, string path)
        {
            if (sdiNode.DAI != null)
            {
                foreach (var dai in sdiNode.DAI)
                {
                    paths.Add(path + "." + dai.name);

                    if (dai.sAddr != null)
                        daiNodes.Add(dai);
                }
            }

            if (sdiNode.SDI != null)
            {
                foreach (var sdi in sdiNode.SDI)
                {
                    GetAllPaths(sdi, path + "." + sdi.name);
                }
            }
        }
    }
}
