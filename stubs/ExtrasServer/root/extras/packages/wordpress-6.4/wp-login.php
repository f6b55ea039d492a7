<?php
// Stand-in for WordPress's log-in page.
echo '<form method="post"><input name="log"><input name="pwd" type="password"><button>Log in</button></form>';
