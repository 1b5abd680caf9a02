// Stand-in for the ClickOnce deployment API, which Mono lacks: only the member that MainForm
// reads. The program is started from its own folder, never deployed over the network.
namespace System.Deployment.Application {
    public sealed class ApplicationDeployment {
        public static bool IsNetworkDeployed {
            get { return false; }
        }
    }
}
