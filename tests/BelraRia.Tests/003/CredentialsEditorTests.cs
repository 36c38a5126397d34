/*
 * Tests that the credentials editor's select command opens a dialog through its View and then
 * either writes the dialog's credentials back into the serialized security token held in Value, or
 * leaves Value untouched when the dialog is closed. A fake view plays the dialog: it records the
 * view model it was handed, types a user name into it, listens for CloseRequested and runs either
 * the select or the close command. The dialog result it returns therefore comes from the view
 * model's own event.
 */
using System.Collections.Generic;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.CredentialsSelector;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Serializer;
using Xunit;

namespace BelraRia.Tests.LegalReviewEditor
{
    public class CredentialsEditorTests
    {
        private class FakeView : ICredentialsSelectorView
        {
            public CredentialsSelectorDialogViewModel Shown;
            public string UserName;
            public bool Select;

            public bool ShowCredentialsSelectorDialog(CredentialsSelectorDialogViewModel viewModel)
            {
                Shown = viewModel;
                viewModel.UserName = UserName;
                bool? result = null;
                // The handler must be attached before the command runs so the raised result is
                // captured; if CloseRequested never fires, result.Value throws
                // InvalidOperationException.
                viewModel.CloseRequested += (s, r) => result = r;
                (Select ? viewModel.SelectCommand : viewModel.CloseCommand).Execute(null);
                return result.Value;
            }
        }

        [Fact]
        public void SelectedCredentialsBecomeTokenValue()
        {
            var view = new FakeView { UserName = "bob", Select = true };
            var vm = new EditorViewModel { View = view };
            // The stored token pre-fills the dialog, and the fake view then overwrites only the
            // user name.
            vm.Value = CryptoSerializer.Serialize(new LrCollectorSecurityToken { UserName = "ann", Password = "secret", Domain = "CORP" });
            var changed = new List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            vm.SelectCommand.Execute(null);

            // Domain and password reach the dialog from the token already in Value, since the fake
            // view never sets them.
            Assert.Equal(new[] { "CORP", "secret" }, new[] { view.Shown.Domain, view.Shown.Password });
            Assert.Contains("Value", changed);
            var token = CryptoSerializer.Parse<LrCollectorSecurityToken>(vm.Value);
            // The new token combines the typed user name with the password and domain carried over
            // from the dialog: "bob", "secret", "CORP".
            Assert.Equal(new[] { "bob", "secret", "CORP" }, new[] { token.UserName, token.Password, token.Domain });
            // UserText joins domain and user name with a backslash, so "CORP" and "bob" give
            // "CORP\bob".
            Assert.Equal("CORP\\bob", vm.UserText);
        }

        [Fact]
        public void CancelledDialogLeavesValue()
        {
            var vm = new EditorViewModel { View = new FakeView { UserName = "bob" } };

            vm.SelectCommand.Execute(null);

            // With no prior token and a closed dialog, Value stays null and UserText is the empty
            // string rather than null.
            Assert.Null(vm.Value);
            Assert.Equal(string.Empty, vm.UserText);
        }
    }
}
