<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><title>Status</title></head>
<body>
    <div id="reportreg"></div>
    <script>
        fetch('status.ashx').then(function (r) { return r.json(); }).then(function (s) { document.getElementById('reportreg').innerHTML = s.reportreg; });
    </script>
</body>
</html>
