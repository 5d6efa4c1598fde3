// Plain stand-in for the Pangle ad SDK, which is not rebuilt: nothing is billed or sent anywhere.
using System;

namespace ByteDance.Union
{
    public static class SDK
    {
        public static AdNative CreateAdNative()
        {
            return new AdNative();
        }

        /// <summary>No device here, so there is no permission to ask for.</summary>
        public static void RequestPermissionIfNecessary()
        {
        }
    }

    public static class Pangle
    {
        /// <summary>There is no service to reach, so initialisation always reports success.</summary>
        public static void InitializeSDK(Action<bool, string> callback)
        {
            callback(true, "stand-in");
        }
    }

    public class AdNative
    {
        /// <summary>Every request is served at once with a new ad.</summary>
        public void LoadRewardVideoAd(AdSlot slot, IRewardVideoAdListener listener)
        {
            listener.OnRewardVideoAdLoad(new RewardVideoAd());
        }
    }

    public enum AdOrientation
    {
        Horizontal
    }

    public class AdSlot
    {
        public string CodeId { get; private set; }

        public class Builder
        {
            private readonly AdSlot slot = new AdSlot();

            public Builder SetCodeId(string codeId)
            {
                slot.CodeId = codeId;
                return this;
            }

            public Builder SetSupportDeepLink(bool support)
            {
                return this;
            }

            public Builder SetImageAcceptedSize(int width, int height)
            {
                return this;
            }

            public Builder SetOrientation(AdOrientation orientation)
            {
                return this;
            }

            public AdSlot Build()
            {
                return slot;
            }
        }
    }
}
