using System.Collections.Generic;
using IEC61850.SCL;

namespace Components.IEC61850.Util
{
    /// <summary>
    /// Utility class to handle IEC 61850.
    /// </summary>
    public class IEC61850Util
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IEC61850Util"/> class.
        /// </summary>
        /// <param name="doiNode">The doi node.</param>
        public IEC61850Util(tDOI doiNode)
        {
            this.doiNode = doiNode;
            this.paths = new List<string>();
            this.daiNodes = new List<tDAI>();
            // The lists are filled here, once; doiNode must not be null, since its name is read
            // first.
            LoadPathsBySDI();
        }
        #endregion

        #region
        /// <summary>
        /// Gets the doi node.
        /// </summary>
        /// <value>
        /// The doi node.
        /// </value>
        public tDOI doiNode { get; private set; }

        /// <summary>
        /// Gets the paths.
        /// </summary>
        /// <value>
        /// The paths.
        /// </value>
        public List<string> paths { get; private set; }

        public List<tDAI> daiNodes { get; private set; }

        #endregion

        private void LoadPathsBySDI()
        {
            string completeName = this.doiNode.name;
            if (this.doiNode.DAI != null)
            {
                foreach (var daiNode in this.doiNode.DAI)
                {
                    // Every DAI gets a path, but only those with an sAddr go into daiNodes.
                    paths.Add(completeName + "." + daiNode.name);
                    if (daiNode.sAddr != null) {
                        daiNodes.Add(daiNode);
                    }
                }

            }

            // The DOI's own DAI paths come before the nested ones, and SDI children are walked
            // depth-first in document order.
            if (this.doiNode.SDI != null)
            {
                foreach (var sdiNode in this.doiNode.SDI)
                {
                    string path = completeName + "." + sdiNode.name;
                    GetAllPaths(sdiNode, path);
                }
            }
        }

        /// <summary>
        /// Gets all paths.
        /// </summary>
        /// <param name="sdiNode">The SDI node.</param>
        /// <param name="path">The path.</param>
        private void GetAllPaths(tSDI sdiNode, string path)
        {
            if (sdiNode.DAI != null)
            {
                foreach (var daiNode in sdiNode.DAI)
                {
                    this.paths.Add(path + "." + daiNode.name);
                    if (daiNode.sAddr != null) {
                        daiNodes.Add(daiNode);
                    }
                }
            }

            if (sdiNode.SDI != null)
            {
                foreach (var node in sdiNode.SDI)
                {
                    // Paths build up one name per level, e.g. DOI "Pos", SDI "Oper", DAI "ctlVal"
                    // gives "Pos.Oper.ctlVal". A null DAI or SDI array counts as empty.
                    GetAllPaths(node, path + "." + node.name);
                }
            }
        }

    }
}
