// Stand-in for Catel's IPleaseWaitService (Catel.Services), written for this project; holds only the members the project calls.
using System;

namespace Catel.Services
{
    public interface IPleaseWaitService
    {
        int ShowCounter { get; }

        void Push(string status = "");

        void Pop();

        void UpdateStatus(string status);

        void UpdateStatus(int currentItem, int totalItems, string statusFormat = "");

        void Hide();

        void Show(string status = "");
    }
}
