/*
 * Checks the base layer's shared pieces: the singleton message mediator, the address, VLAN and
 * name validators in Utility, and the text compressor. The mediator tests share one process-wide
 * instance, so each registers its own callback and unregisters it before asserting. That keeps
 * later tests from receiving these messages.
 */
using System.Collections.Generic;
using Components.Base.Util;
using Components.Base.ViewModel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, never in parallel. The mediator
    /// singleton and the registered message box are shared state, so every class that touches them
    /// joins this collection.
    /// </summary>
    [Collection("ui services")]
    public class BaseLayerTests
    {
        [Fact]
        public void MediatorDeliversToRegisteredCallbacksUntilUnregistered()
        {
            var mediator = Mediator<ViewModelMessages>.Instance;
            var received = new List<object>();
            System.Action<object> callback = o => received.Add(o);

            // False adds the callback beside any callbacks already registered for RadiusLoaded.
            // The test then checks two things: a different message key never reaches the callback,
            // and nothing arrives after it is unregistered. So only "first" is recorded.
            mediator.Register(ViewModelMessages.RadiusLoaded, callback, false);
            mediator.NotifyColleagues(ViewModelMessages.RadiusLoaded, "first");
            mediator.NotifyColleagues(ViewModelMessages.RadiusLoadFailed, "other message");
            mediator.Unregister(ViewModelMessages.RadiusLoaded, callback);
            mediator.NotifyColleagues(ViewModelMessages.RadiusLoaded, "after");

            Assert.Equal(new object[] { "first" }, received);
        }

        [Fact]
        public void UniqueRegistrationReplacesEarlierCallbacks()
        {
            var mediator = Mediator<ViewModelMessages>.Instance;
            var received = new List<string>();
            System.Action<object> callback = o => received.Add("new");
            // With unique registration true, the second Register is expected to drop the "old"
            // lambda, so the null notification records only "new". The old lambda is never
            // unregistered, so only the replacement removes it.
            mediator.Register(ViewModelMessages.CheckedItem, o => received.Add("old"), true);
            mediator.Register(ViewModelMessages.CheckedItem, callback, true);

            mediator.NotifyColleagues(ViewModelMessages.CheckedItem, null);
            // Unregistering the remaining callback leaves CheckedItem with no listeners for later
            // tests.
            mediator.Unregister(ViewModelMessages.CheckedItem, callback);

            Assert.Equal(new[] { "new" }, received);
        }

        [Theory]
        [InlineData("192.168.0.1", true)]
        [InlineData("255.255.255.255", true)]
        [InlineData("192.168.0.256", false)]
        public void IpAddressRule(string text, bool valid)
        {
            Assert.Equal(valid, Utility.ValidateIpAddress(text));
        }

        /// <summary>
        /// Only hyphen-separated pairs pass. The same six bytes written with colons are rejected.
        /// </summary>
        [Theory]
        [InlineData("01-0C-CD-01-00-00", true)]
        [InlineData("01:0C:CD:01:00:00", false)]
        public void MacAddressRule(string text, bool valid)
        {
            Assert.Equal(valid, Utility.ValidateMACAddress(text));
        }

        [Fact]
        public void VlanRules()
        {
            // VLAN ids run from 0 to 4095 inclusive, and negative or non-numeric text fails.
            // Priority goes up to 7, so 8 fails.
            Assert.True(Utility.ValidateVlanId("0") && Utility.ValidateVlanId("4095"));
            Assert.False(Utility.ValidateVlanId("4096") || Utility.ValidateVlanId("-1") || Utility.ValidateVlanId("x"));
            Assert.True(Utility.ValidateVlanPriority("7"));
            Assert.False(Utility.ValidateVlanPriority("8"));
        }

        [Fact]
        public void CompressRoundTrip()
        {
            // The sample mixes quotes and markup with non-ASCII letters, so the round trip shows
            // these characters survive encoding.
            string text = "<SCL><IED name=\"DR60\"/></SCL> ãé";
            string packed = CompressManager.Compress(text);

            Assert.NotEqual(text, packed);
            Assert.Equal(text, CompressManager.Decompress(packed));
            // Text that is not Base64 decompresses to an empty string rather than throwing.
            Assert.Equal(string.Empty, CompressManager.Decompress("not base64!"));
        }

        [Fact]
        public void NameRuleRejectsCharactersOutsideTheAllowedSet()
        {
            Utility.ValidateName("Circuit_1");
            // The semicolon is outside the allowed name characters, and the thrown message carries
            // the rejected name.
            var ex = Assert.ThrowsAny<System.Exception>(() => Utility.ValidateName("bad;name"));
            Assert.Contains("bad;name", ex.Message);
        }
    }
}
